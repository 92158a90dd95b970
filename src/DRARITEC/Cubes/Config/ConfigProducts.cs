/*
 * Purchasable products kept as assets. The base product carries the id, statistics event and
 * localization keys, and each concrete subclass fixes its ProductType. Border products add a
 * border level expansion, and object packs add both that and a list of object ids.
 */
using System.Collections.Generic;
using DRARITEC.IAP;
using Statistics;
using UnityEngine;

namespace DRARITEC.Cubes.Config
{
    public class ConfigProducts : ScriptableObject
    {
        public List<BaseConfigProduct> Products = new List<BaseConfigProduct>();
    }

    public abstract class BaseConfigProduct : ScriptableObject
    {
        [SerializeField] private string _id;
        [SerializeField] private StatisticsEventData _statEvent;

        [SerializeField] private string _locKeyTitle;
        [SerializeField] private string _locKeyPurchase;
        [SerializeField] private string _locKeyPurchaseNoInternet;

        public StatisticsEventData StatEvent { get { return _statEvent; } }
        /// <summary>
        /// Id is the only base value that code can write.
        /// </summary>
        public string Id { get { return _id; } set { _id = value; } }
        public string LocKeyTitle { get { return _locKeyTitle; } } 
        public string LocKeyPurchase { get { return _locKeyPurchase; } } 
        public string LocKeyPurchaseNoInternet { get { return _locKeyPurchaseNoInternet; } }
        public abstract ProductType ProductType { get; }
    }

    public class ConfigProductSubscription : BaseConfigProduct
    {
        /// <summary>
        /// Subscription products always report Subscription1Month, and the border and pack products
        /// below report NonConsumable.
        /// </summary>
        public override ProductType ProductType { get { return ProductType.Subscription1Month; } }
    }

    public class ConfigProductBorder : BaseConfigProduct, IProductBorder
    {
        [SerializeField] private int _borderLevelExpanse;
        public override ProductType ProductType { get { return ProductType.NonConsumable; } }

        /// <summary>
        /// Writable here, unlike the read-only BorderLevelExpanse of objects packs.
        /// </summary>
        public int BorderLevelExpanse
        {
            get { return _borderLevelExpanse; }
            set { _borderLevelExpanse = value; }
        }
    }

    public class ConfigProductObjectsPack : BaseConfigProduct, IProductBorder, IProductObjectsPack
    {
        [SerializeField] 
        private int _borderLevelExpanse;
        [SerializeField] 
        private List<string> _objectIds;

        /// <summary>
        /// Both interfaces are met by read-only properties over serialized fields.
        /// </summary>
        public override ProductType ProductType { get { return ProductType.NonConsumable; } }
        public int BorderLevelExpanse { get { return _borderLevelExpanse; } }
        public List<string> ObjectIds { get { return _objectIds; } }
    }
}
