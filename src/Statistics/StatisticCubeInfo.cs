/*
 * Builds lists of cube ids for a free pack, two premium packs and the three cross-pack
 * combinations. It checks player progress to see whether each list is fully collected, sending a
 * one-off analytics event per list and one more when all six are done. Start loads the PlayerPrefs
 * trigger flags, builds the lists from config and recipes, then checks right away if progress is
 * ready and again on every progress init. A flag of 1 in PlayerPrefs keeps its event from being
 * sent again in later sessions.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Purchases;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using UnityEngine;
using UnityDI.SceneObjectBinding;
using UnityEngine.Purchasing;
using UnityEngine.Serialization;
using System;
using Cubes.Craft;
using UnityDI;
using Object = System.Object;

namespace Statistics
{
    public class StatisticCubeInfo : SceneObject
    {
        /// <summary>
        /// Copies of the PlayerPrefs flags, read in LoadTriggers. PlayerPrefs.GetInt returns 0 for
        /// a missing key, so an event not yet sent reads as 0.
        /// </summary>
        [Header("Completed parts (triggers)")]
        [SerializeField] private int pack1ComboComplete;
        [SerializeField] private int pack2ComboComplete;
        [SerializeField] private int pack3ComboComplete;
        [SerializeField] private int firstIceComplete;
        [SerializeField] private int firstSandComplete;
        [SerializeField] private int sandIceComplete;
        [SerializeField] private int allComplete;
        
        [Header("Names of triggers")]
        private const string pack1ComboCompleteName = "pack1ComboComplete"; 
        private const string pack2ComboCompleteName = "pack2ComboComplete"; 
        private const string pack3ComboCompleteName = "pack3ComboComplete"; 
        private const string firstIceCompleteName = "firstIceComplete"; 
        private const string firstSandCompleteName = "firstSandComplete"; 
        private const string sandIceCompleteName = "sandIceComplete";
        private const string allCompleteName = "allComplete";
        
        //все триггерные ячейки - должны быть все равны 1
        private int[] checkAllTriggers;
        
        /// <summary>
        /// GetPremiumPacks appends to Pack2Combo and Pack3Combo without creating them, so it relies
        /// on the list instances already present. Pack1Combo and the three combo lists are replaced
        /// whenever the stats are built.
        /// </summary>
        public List<string> Pack1Combo;
        public List<string> Pack2Combo;
        public List<string> Pack3Combo;
        public List<string> firstIce;
        public List<string> firstSand;
        public List<string> sandIce;
       
        /// <summary>
        /// Collects ids found missing by each completeness check. Nothing here clears it, so it
        /// grows across checks.
        /// </summary>
        public List<string> DebugPack;

        public List<DragElementData> AllCubesList;

        [Dependency]public CategoryDataContainer CategoryDataContainer { get; set;}
        [Dependency] public GlobalConfig GlobalConfig { get; private set; }
        [Dependency]public RecipiesContainer RecipiesContainer{ get; set;}
        [Dependency]public ConfigProducts ConfigProducts{ get; set; }
        [Dependency] public PlayerProgress PlayerProgress {get; set;}

        private void Start()
        {
            LoadTriggers();
            
            InitCubeStats();
            
            // The progress is initialised for the scene's first readers, before this Start.
            if (PlayerProgress.IsInited)
                CheckPacksComplete();
            PlayerProgress.OnInit += CheckPacksComplete;

            
        }

        private void OnDisable()
        {
            PlayerProgress.OnInit -= CheckPacksComplete;
        }

        private void LoadTriggers() 
        {
            pack1ComboComplete = PlayerPrefs.GetInt(pack1ComboCompleteName);
            pack2ComboComplete = PlayerPrefs.GetInt(pack2ComboCompleteName);
            pack3ComboComplete = PlayerPrefs.GetInt(pack3ComboCompleteName);
            firstIceComplete = PlayerPrefs.GetInt(firstIceCompleteName);
            firstSandComplete = PlayerPrefs.GetInt(firstSandCompleteName);
            sandIceComplete = PlayerPrefs.GetInt(sandIceCompleteName);
            allComplete = PlayerPrefs.GetInt(allCompleteName);
            // Holds the six pack triggers but not allComplete, so CheckAllComplete can test them
            // together; the array is rebuilt on every load.
            checkAllTriggers = new []{pack1ComboComplete,pack2ComboComplete,pack3ComboComplete,firstIceComplete,firstSandComplete,sandIceComplete};
        }
        //инициализация статы 
        private void InitCubeStats()
        {
            AllCubesList = new List<DragElementData>();
            AllCubesList = GlobalConfig.GetDragElementDatasByType(ElementTypes.Cubes); //Не содержит + и =
            
            // The premium packs must be filled before FillCubesPack2/3 expand them, and all three
            // packs must be built before the combo lists pair them up.
            GetPremiumPacks();
            FillCubesPack1();
            FillCubesPack2();
            FillCubesPack3();
            
            // Each combo list holds only results of recipes pairing one item from each pack, not
            // the packs' own items.
            firstIce = FillComboPack(Pack1Combo, Pack2Combo);
            firstSand = FillComboPack(Pack1Combo, Pack3Combo);
            sandIce = FillComboPack(Pack2Combo,Pack3Combo);
        }

        private void FillCubesPack1()
        {
            // Получить бесплатные паки
            Pack1Combo = new List<string>();
            // Free cubes are those the purchase provider reports as non-purchasable.
            foreach (var element in AllCubesList)
            {
                var itemState = PurchaseInfoProvider.Instance.GetPurchaseItemState(element.PrefabName);
                if (itemState == PurchaseItemStates.NonPurchasable)
                {
                    Pack1Combo.Add(element.PrefabName);
                }
            }
            
            // Iterates a copy so items can be removed from the list. Free cubes that are
            // themselves recipe results are dropped, leaving base ingredients, though FillPack may
            // add one back if the pack's items can craft it.
            foreach(var item in Pack1Combo.ToArray())
            {
                if (RecipiesContainer.GetRecipeByResult(item) != null)
                {
                    Pack1Combo.Remove(item);
                }
            }
            FillPack(Pack1Combo);
        }
        
    //получаем список кубов из премиумных паков
        private void GetPremiumPacks()
        {
            // The first objects-pack product in Products order feeds Pack2Combo and the second
            // feeds Pack3Combo; with fewer than two such products the indexing throws.
            var objectsPacks = ConfigProducts.Products.OfType<ConfigProductObjectsPack>().ToList();

            foreach (var item in objectsPacks[0].ObjectIds)
            {
                Pack2Combo.Add(item);
            }
            
            foreach (var item in objectsPacks[1].ObjectIds)
            {
                Pack3Combo.Add(item);
            }
        }
        
        //заполнение пака 2 (за монетки)
        private void FillCubesPack2()
        {
            FillPack(Pack2Combo);
        }
        
        //заполнение пака 3 (за деньги)
        private void FillCubesPack3()
        {
            FillPack(Pack3Combo);
        }
        
        
        //метод заполнения Паков
        private void FillPack(List<string> pack)
        {
            // Both loops re-read pack.Count, so results added mid-loop are tried as ingredients
            // too. For example, [A, B] with A+B=C becomes [A, B, C], and pairs involving C are
            // then tried. Results already present are skipped, so each id appears once.
            for (var i = 0; i < pack.Count; i++)
            {
                for (var j = 0; j < pack.Count; j++)
                {
                    var recipe = RecipiesContainer.GetRecipeByIngredients(pack[i], pack[j]);
                    
                    if (recipe != null)
                    {
                        if (pack.Contains(recipe.Result))
                        {
                            continue;
                        }
                        pack.Add(recipe.Result); 
                    }
                }
            }
        }
        
        //заполнение комбо паков 
        private List<String> FillComboPack(List<string> pack1, List<string> pack2)
        {
            var comboPack = new List<string>();
            
            // Pairs run only across the two inputs, a pack1 item first and a pack2 item second.
            // Results are not fed back in as ingredients, and a result reached by several pairs is
            // stored once.
            for (var i = 0; i < pack1.Count; i++)
            {
                for (var j = 0; j < pack2.Count; j++)
                {
                    var recipe = RecipiesContainer.GetRecipeByIngredients(pack1[i], pack2[j]);
                    
                    if (recipe != null)
                    {
                        if (comboPack.Contains(recipe.Result))
                        {
                            continue;
                        }
                        comboPack.Add(recipe.Result);
                    }
                }
            }
            return comboPack;
        }

        //проверка собранности паков 
        private bool PacksComplete(List<String> pack) 
        {
            // An item counts as collected if progress marks it available or it is non-purchasable;
            // any other item goes to DebugPack. An empty pack gives 0 == 0 and counts as complete.
            int count = 0;
            Debug.Log("Количество в паке "+pack.Count);
            foreach (var item in pack)
            {
                var cubePurchase = PurchaseInfoProvider.Instance.GetPurchaseItemState(item);
                if (PlayerProgress.IsObjectAvailable(item))
                {
                    count += 1;
                }
                else if (cubePurchase == PurchaseItemStates.NonPurchasable)
                {
                    count += 1;
                }
                else
                {
                    DebugPack.Add(item);
                }
            }
            //проверка 
            if (count == pack.Count)
            {
                Debug.Log(pack+"Pack collected and completed");
                return true;
            }
            Debug.Log("Собрано в паке "+count);
            return false;
        }

        //проверка пака для отправки стат
        private void CheckPack(int trigger, string triggerName, List<string>pack,StatisticsEventType EventType, StatisticsEventkey key, StatisticsEventData statData)
        {
            // The trigger is the value read at load time, so a pack already reported in an earlier
            // session is skipped without checking its items.
            if (trigger != 1 && PacksComplete(pack))
            {
                PlayerPrefs.SetInt(triggerName, 1);
                PlayerPrefs.Save();
                StatisticsSender.SendEvent(EventType, key, statData);
                
            }
        }
        
        private void CheckAllComplete()
        {
            // Reloading first lets this check see flags CheckPack has just written in this pass,
            // and keeps the fields current for later calls.
            LoadTriggers();
            if (allComplete != 1)
            {
                foreach (var trigger in checkAllTriggers)
                {
                    // Any of the six triggers still at 0 stops here; the combined event is sent
                    // only once all are set and allComplete is not yet 1.
                    if (trigger == 0)
                    {
                        Debug.Log("не все сеты собраны");
                        return;
                    }
                }
                PlayerPrefs.SetInt(allCompleteName, 1);
                PlayerPrefs.Save();
                StatisticsSender.SendEvent(StatisticsEventType.Combination,StatisticsEventkey.All,StatisticsEventData.cubesComplete);
                Debug.Log("все сеты собраны");
            }
        }
        
        //проверка всех паков 
        private void CheckPacksComplete()
        {
           Debug.Log("проверяю законченные паки");
           // Each pack is checked on its own, so one pass can send several events. The
           // all-complete check runs last so it sees their new flags.
           CheckPack(pack1ComboComplete, pack1ComboCompleteName, Pack1Combo,StatisticsEventType.Combination,StatisticsEventkey.All,StatisticsEventData.first);
           CheckPack(pack2ComboComplete, pack2ComboCompleteName, Pack2Combo,StatisticsEventType.Combination,StatisticsEventkey.All,StatisticsEventData.ice);
           CheckPack(pack3ComboComplete, pack3ComboCompleteName, Pack3Combo,StatisticsEventType.Combination,StatisticsEventkey.All,StatisticsEventData.sand);
           CheckPack(firstIceComplete, firstIceCompleteName, firstIce, StatisticsEventType.Combination,StatisticsEventkey.All, StatisticsEventData.first_ice);
           CheckPack(firstSandComplete, firstSandCompleteName, firstSand, StatisticsEventType.Combination,StatisticsEventkey.All, StatisticsEventData.first_sand);
           CheckPack(sandIceComplete,sandIceCompleteName, sandIce, StatisticsEventType.Combination,StatisticsEventkey.All, StatisticsEventData.sand_ice);
           
           CheckAllComplete();
        }

    }
}
