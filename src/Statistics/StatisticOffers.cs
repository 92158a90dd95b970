/*
 * Sends offer analytics. For a show or buy, it resolves the offer's event value from the product
 * id and the origin from a screen key, and sends only when both are known. For a subscription
 * purchase, it reports which product the subscription replaced. Product configs come from the
 * serialized list, or from ConfigProducts when that list is null. Init resets the origin and offer
 * before every call, so no values carry over from a previous call.
 */
using System.Collections.Generic;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Purchases;
using UnityEngine;

//статистика по баннерам ( оферы ) 
//метод принимает значение ивента show или buy , и значения ключа и айди 
//ключ - в данный момент dream , menu, TilePack, Sputnik
//айди - определяется по названию для конкретных ресурсов, а для оферов берется название модельки на которой кликнули

namespace Statistics
{
    public class StatisticOffers:DRARITEC.Cubes.DependencyObject
    {
        [SerializeField]public List<BaseConfigProduct> productsOffer;

        /// <summary>
        /// Key strings matched exactly against the key argument in SetupStats. Any other key leaves
        /// the origin at its default, which stops the event from being sent.
        /// </summary>
        public string dream = "Dream", menu = "Menu", tilePack="TilePack", sputnik = "Sputnik", portal = "returnfromportal";
        private StatisticsEventData from;
        private StatisticsEventData offer;
        

        [UnityDI.Dependency] public ConfigProducts ConfigProducts { get; private set; }

        private static StatisticOffers _instance;
        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static StatisticOffers Instance
        {
            get
            {
                return _instance ?? (_instance = new StatisticOffers());
            }
        }

        private void Init()
        {
            if (productsOffer == null)
            {
                productsOffer = ConfigProducts.Products;
            }

            from = StatisticsEventData.defaultData;
            offer = StatisticsEventData.defaultData;
        }
        
        
        //метод который вызывают в случае показа оффера или покупки 

        public void  SendShowOrBuyOffersStat(StatisticsEventkey buyOrshow,string key,string id)
        {
            Init();
            SetupStats(key,id);
            Debug.LogFormat("Показываем оффер {0} и тип оффера {1} и откуда оффер  {2}",id,offer,from);
            SendStatsOffers(buyOrshow);
           
        }

        public void  SendBuySubcription(string otherwiseID)
        {
            Init();
            StatisticsEventData otherwise = StatisticsEventData.defaultData;

            if (productsOffer != null)
            {
                foreach (var product in productsOffer)
                {
                    if (otherwiseID == product.Id)
                    {
                        // First and second product events are reported as expand1 and expand2, and
                        // any other event passes through unchanged. If several products share the
                        // id, the last match wins.
                        if (product.StatEvent == StatisticsEventData.first)
                        {
                            otherwise = StatisticsEventData.expand1;
                        }
                        else if (product.StatEvent == StatisticsEventData.second)
                        {
                            otherwise = StatisticsEventData.expand2;
                        }
                        else
                        {
                            otherwise = product.StatEvent;
                        }
                    }
                }
            }
            
            // With no matching product the value stays at default and nothing is sent. Otherwise
            // the payload nests as Buy, then subscribe, then the replaced product.
            if (otherwise != StatisticsEventData.defaultData)
            {
                Debug.LogFormat("Купил подписку вместо {0}", otherwise);
                StatisticsSender.SendEvent(StatisticsEventType.Offer, StatisticsEventkey.Buy, StatisticsEventData.subscribe, otherwise);
            }
            
           
        }
        

        private void SetupStats(string key, string id)
        {
            // A product from the purchase provider takes precedence; the configured list is
            // searched only when the provider returns null for the id.
            if (PurchaseInfoProvider.Instance.GetProductForItem(id) != null)
            {
                offer = PurchaseInfoProvider.Instance.GetProductForItem(id).StatEvent;
            }
            else if (productsOffer != null)
            {
                foreach (var product in productsOffer)
                {
                    if (id == product.Id)
                    {
                        offer = product.StatEvent;
                    }
                }
            }

            if (key == dream)
            {
                from = StatisticsEventData.dream;
            }
            else if (key == menu)
            {
                from = StatisticsEventData.menu;
            }
            else if (key == tilePack)
            {
                from = StatisticsEventData.expand;
            }
            else if (key == sputnik)
            {
                from = StatisticsEventData.sputnik;
            }
            else if (key == portal)
            {
                from = StatisticsEventData.portal;
            }
        }
        
        
        //отправляем статистику 
        private void SendStatsOffers(StatisticsEventkey key)
        {
            // Both values must be resolved. For example, key "Menu" with an unknown id leaves the
            // offer at default, so nothing is sent.
            if (from != StatisticsEventData.defaultData && offer != StatisticsEventData.defaultData)
            {
                Debug.LogFormat("{0}  оффер  отправлен в статистику",key);
                // Nested by the sender as key, then origin, then offer, e.g. {Buy: {menu: offer
                // event}}.
                StatisticsSender.SendEvent(StatisticsEventType.Offer, key, from,offer);
            }
        }
        
        
    }
    
}
