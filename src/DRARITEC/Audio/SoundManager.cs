/*
 * Enumerations naming the audio playlists, the game events that trigger sounds, and every
 * individual sound clip. Sound values are plain integers, most of them implicit, so member order
 * decides their numbers.
 */
namespace DRARITEC.Audio
{
    public enum Playlists
    {
        Day,
        Night,
        Preset
    }

    public enum SoundEvents
    {
        OnDrop,
        OnCubeReaction,
        OnEffect
    }

    public enum Sound
    {
        /// <summary>
        /// None is -1 so the first real clip, SND_button_alert, gets 0 and the no-sound value sits
        /// below every clip value.
        /// </summary>
        None = -1,
        SND_button_alert,
        SND_button_push,
        SND_change_cat,
        SND_close_menu,
        SND_combo,
        SND_delete,
        SND_delete_terr,
        SND_first_combo,
        SND_flyingUFO,
        SND_hold_cube,
        SND_mind_bubble,
        SND_place_cube,
        SND_place_earth,
        SND_place_obj,
        SND_place_sand,
        SND_place_snow,
        SND_place_water,
        SND_polar_eff,
        SND_pull_obj,
        SND_rain_eff,
        SND_sand_eff,
        SND_screenshot,
        SND_ship_1,
        SND_ship_2,
        SND_ship_3,
        SND_ship_obj_in,
        SND_ship_obj_out,
        SND_snow_eff,
        SND_tap,
        SND_tap_bubble,
        SND_wrong_combo,

        /// <summary>
        /// Character sounds run five characters by nine categories; counting from SND_button_alert
        /// at 0, SND_char1_cat1 is 31 and SND_char5_cat9 is 75.
        /// </summary>
        SND_char1_cat1,
        SND_char1_cat2,
        SND_char1_cat3,
        SND_char1_cat4,
        SND_char1_cat5,
        SND_char1_cat6,
        SND_char1_cat7,
        SND_char1_cat8,
        SND_char1_cat9,
        SND_char2_cat1,
        SND_char2_cat2,
        SND_char2_cat3,
        SND_char2_cat4,
        SND_char2_cat5,
        SND_char2_cat6,
        SND_char2_cat7,
        SND_char2_cat8,
        SND_char2_cat9,
        SND_char3_cat1,
        SND_char3_cat2,
        SND_char3_cat3,
        SND_char3_cat4,
        SND_char3_cat5,
        SND_char3_cat6,
        SND_char3_cat7,
        SND_char3_cat8,
        SND_char3_cat9,
        SND_char4_cat1,
        SND_char4_cat2,
        SND_char4_cat3,
        SND_char4_cat4,
        SND_char4_cat5,
        SND_char4_cat6,
        SND_char4_cat7,
        SND_char4_cat8,
        SND_char4_cat9,
        SND_char5_cat1,
        SND_char5_cat2,
        SND_char5_cat3,
        SND_char5_cat4,
        SND_char5_cat5,
        SND_char5_cat6,
        SND_char5_cat7,
        SND_char5_cat8,
        SND_char5_cat9,
        SND_put_001,
        SND_put_002,
        SND_put_003,
        SND_put_004,
        SND_put_005,
        SND_put_006,
        SND_put_007,
        SND_put_008,
        SND_put_009,
        SND_put_010,
        SND_put_011,
        SND_put_012,
        SND_put_013,
        SND_put_014,
        SND_put_015,
        /// <summary>
        /// SND_intro is pinned to 92 while SND_put_015 is 90, so 91 has no member and the sounds
        /// after it run 93 to 98. Adding one member above this line makes SND_put_015 91, and
        /// adding two makes it 92, the same value as SND_intro.
        /// </summary>
        SND_intro = 92,
        SND_outro,
        SND_react_blackhole,
        SND_react_calltoaction,
        SND_react_preset,
        SND_thunder_eff,
        SND_Wolf_howl
    }
}
