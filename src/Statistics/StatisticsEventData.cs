/*
 * Data labels attached to analytics events, covering completions, first uses of ice and sand,
 * terrain usage, numbered progress steps, expansions, offers and purchases. Values are implicit
 * from defaultData at 0, so inserting a member shifts every integer after it.
 */
namespace Statistics
{
    public enum StatisticsEventData
    {
        defaultData,
        complete,
        new_count,
        first,
        ice,
        sand,
        first_ice,
        first_sand,
        sand_ice,
        cubesComplete,
        used_earth,
        used_ice,
        used_sand,
        used_water,
        done_first,
        done_second,
        done_third,
        done_forth,
        done_fifth,
        dream,
        winter,
        menu,
        show_expand_first,
        show_expand_seond,
        enter,
        preset_buy_sand,
        preset_buy_winter,
        preset_buy_subscribe,
        buy_dream_winter,
        buy_dream_sand,
        buy_menu_winter,
        buy_menu_sand,
        expand,
        expand1,
        expand2,
        second,
        subscribe,
        sputnik,
        portal
    }
}
