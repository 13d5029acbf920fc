using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

using WelbeVel.Serialize;
using WelbeVel.SocialPlatforms;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.UI;

namespace WelbeVel.IAP.SpecialOffers
{
    /// <summary>
    /// Special offer that provides products depending on the players spend.
    /// Players set in a IAPManager_Init, this class provides 3 lists of different prefered packs.
    /// </summary>
    public class SpecialOfferPlayerStats : SpecialOfferBase
    {
        public ProductOrder ProductOrder;

        /// <summary>
        /// Derived from the current product. The setter is ignored.
        /// </summary>
        public override bool IsSpecialOffer { get { return _currentIAPProduct != null; } protected set { } }

        [Serializable]
        public class IAPOffer
        {
            /// <summary>
            /// These are combined depending on the players spend type.
            /// </summary>
            [IAPProductsName]
            public string Name;

            /// <summary>
            /// How long the special offer lasts.
            /// </summary>
            public int CountDownHours = 5;
        }

        /// <summary>
        /// Each special offer setup here is used depending on the players spend ratio.
        /// If there are no Special Offers in this list, then it will default out to no special offer.
        /// </summary>
        public IAPOffer[] IAPOffersHigh;
        public IAPOffer[] IAPOffersMid;
        public IAPOffer[] IAPOffersLow;

        protected SpecialOfferData _currentOfferData = null;

        [Serializable]
        public class OfferSaveData
        {
            public List<SpecialOfferData> PendingOfferData = new List<SpecialOfferData>();
            public int OrderCount = -1;
        }

        protected OfferSaveData _offerSaveData = null;

        protected IAPProduct _currentIAPProduct = null;

        protected bool _outOfSpecialOffers = false;
        
        protected PlayerStats _playerStats = null;

        protected bool _initialisedPlayerStars = false;

        public int MaxCachedOffers = 10;

        // Call once on IAPManager_Init.
        public override void Initialize()
        {
            // RefreshOffer reads _offerSaveData, so it must be loaded before any stats can arrive.
            Load();
            GetStats();
            SocialManager.OnAuthenticated += OnAuthenticated;
        }

        protected void GetStats()
        {
            if (SocialManager.Authenticated)
            {
                // Stats are fetched once. Later authentications do nothing after they are held.
                if (_playerStats == null)
                {
                    var playGamesUser = Social.localUser as PlayGamesLocalUser;
                    if (playGamesUser != null)
                    {
                        playGamesUser.GetStats((rc, stats) =>
                        {
                            // Success or cached success
                            if (rc <= CommonStatusCodes.Success)
                            {
                                _playerStats = stats;
                                // Only the first stats arrival forces a new offer, replacing any
                                // offer picked before stats were known.
                                RefreshOffer(!_initialisedPlayerStars);
                                _initialisedPlayerStars = true;
                            }
                        });
                    }
                }
            }
        }

        // Just refresh once we get authenticated.
        protected void OnAuthenticated(bool Loggedin)
        {
            if (Loggedin)
            {
                GetStats();
            }
        }

        // Load special offer from players prefers. If none found then create a new one.
        protected void Load()
        {
            // An empty or null result starts a fresh save whose OrderCount is -1.
            _offerSaveData = SerializeToString.XmlDeserializeFromString<OfferSaveData>(PlayerPrefs.GetString(ID + "_SpecialOfferPlayerStats", string.Empty)) ?? new OfferSaveData();
            if (_currentIAPProduct != null)
            {
                IAPManager.Instance.GetProduct(_currentIAPProduct.ID);
            }
        }

        // Save the current Special Offer progress.
        protected void Save()
        {
            PlayerPrefs.SetString(ID + "_SpecialOfferPlayerStats", SerializeToString.XmlSerializeToString(_offerSaveData));
        }

        // Get the correct special offer list depending on the players spend ratio.
        protected IAPOffer[] GetIAPOffer(SpenderType spenderType)
        {
            IAPOffer[] iapOffers = null;
            // Any other spender type yields null.
            switch(spenderType)
            {
                case SpenderType.High:
                    iapOffers = IAPOffersHigh;
                    break;
                case SpenderType.Mid:
                    iapOffers = IAPOffersMid;
                    break;
                case SpenderType.Low:
                    iapOffers = IAPOffersLow;
                    break;
            }
            return iapOffers;
        }

        /* Filters special offers:
         * If an offer isn't active, and is not already bought then it is added to the results list.
         * 
         * If there were no results then recursively go through the other spender types,
         * until each type has been tried. Returns null when nothing was found.
         */
        protected IAPOffer[] GetIAPOfferFilter(int spenderType, bool ignoreCurrentOffser, int depth = 0)
        {
            // PingPong folds any int into 0..total. With total 2, spender values 2, 1, 0, -1 map
            // to 2, 1, 0, 1, so each step down tries the next value before bouncing back.
            int total = Enum.GetNames(typeof(SpenderType)).Length - 1;
            IAPOffer[] iapOffer = GetIAPOffer((SpenderType)Mathf.PingPong(spenderType, total));
            // With ignoreCurrentOffser set, offers already active globally are kept. Purchased and
            // unnamed offers are always dropped.
            iapOffer = Array.FindAll(iapOffer, a => ((ignoreCurrentOffser || !GlobalSpecialOffers.IsActive(a.Name)) && !IsProductPurchased(a.Name) && !string.IsNullOrEmpty(a.Name)));

            if (iapOffer == null || iapOffer.Length == 0)
            {
                // Gives up after total + 2 tries and returns null.
                if (depth > total)
                {
                    return null;
                }
                depth++;
                spenderType--;
                return GetIAPOfferFilter(spenderType, ignoreCurrentOffser, depth);
            }
            return iapOffer;
        }

        /* Create a new SpecialOfferData depending on the spend type.
         * This creates a new object with unique Spend Type and StartTime.
         */
        protected SpecialOfferData CreateNewProduct(SpenderType spenderType, DateTime StartTime, ProductOrder productOrder, bool ignoreCurrentOffser = false)
        {
            var IAPOffers = GetIAPOfferFilter((int)spenderType, ignoreCurrentOffser);
            if (IAPOffers == null || IAPOffers.Length == 0)
            {
                return null;
            }

            switch (ProductOrder)
            {
                case ProductOrder.InOrder:
                    // The cursor indexes the filtered array and wraps at its length. OrderCount 2
                    // with three offers gives 0, and the initial -1 gives 0.
                    _offerSaveData.OrderCount = (int)Mathf.Repeat(_offerSaveData.OrderCount + 1, IAPOffers.Length);
                    break;
                case ProductOrder.Random:
                    // Range with int bounds excludes the maximum, so Min only guards the last
                    // index.
                    _offerSaveData.OrderCount = Mathf.Min(UnityEngine.Random.Range(0, IAPOffers.Length), IAPOffers.Length - 1);
                    break;
            }
            var offer = IAPOffers[_offerSaveData.OrderCount];
            // Times are stored as ticks, so 5 hours gives a TimeLength of 180,000,000,000.
            return new SpecialOfferData()
            {
                Id = offer.Name,
                StartTime = StartTime.Ticks,
                TimeLength = TimeSpan.FromHours(offer.CountDownHours).Ticks
            };
        }

        /* Refreshes the current offer.
         */
        public virtual void RefreshOffer(bool forceNewOffer = false)
        {
            // if we have run out of special offers?
            if (_outOfSpecialOffers)
            {
                // Nothing here clears this flag and it is not saved, so once offers run out no
                // refresh happens while this instance lives.
                return;
            }
            
            // if forced, or the current offer is missing, bought or expired.
            if (forceNewOffer || _currentIAPProduct == null || _currentOfferData == null || _currentIAPProduct.IsPurchased || (_currentOfferData != null && _currentOfferData.GetEndTime().Ticks - DateTime.UtcNow.Ticks < 0))
            {
                // If we have a player to calculate stats from. Stats for players will not update until the player is SocialManager.Authenticated.
                if (_playerStats != null)
                {
                    SpenderType spenderType = IAPUtility.GetSpenderTypePercentage(_playerStats.SpendPercentile);
                    // Cleared so the scan below takes the first Ready pending offer.
                    _currentOfferData = null;
                    // The deserialized save can carry a null list.
                    _offerSaveData.PendingOfferData = _offerSaveData.PendingOfferData ?? new List<SpecialOfferData>();

                    // Loop through the pending offers, remove anything that is expired and take the first ready one.
                    for (int i = 0; i < _offerSaveData.PendingOfferData.Count; i++)
                    {
                        SpecialOfferData pendingOffer = _offerSaveData.PendingOfferData[i];
                        if(pendingOffer == null || pendingOffer.IsValid() == ValidType.Expired)
                        {
                            _offerSaveData.PendingOfferData.RemoveAt(i);
                            // Step back so the entry that shifted into this slot is checked too.
                            i--;
                        }
                        else if(_currentOfferData == null && pendingOffer.IsValid() == ValidType.Ready)
                        {
                            _currentOfferData = pendingOffer;
                        }
                    }

                    // New offers queue back to back, starting where the current one ends, or now
                    // if there is none.
                    var time = _currentOfferData != null ? _currentOfferData.GetEndTime() : DateTime.UtcNow;

                    // Create a new pending offer.
                    for (int i = _offerSaveData.PendingOfferData.Count - 1; i < MaxCachedOffers; i++)
                    {
                        // Queued offers are picked without regard to whether an offer is active
                        // globally.
                        SpecialOfferData newOffer = CreateNewProduct(spenderType, time, ProductOrder, true);
                        if (newOffer == null)
                        {
                            break;
                        }

                        _offerSaveData.PendingOfferData.Add(newOffer);
                        time += new TimeSpan(newOffer.TimeLength);
                    }

                    // if there were no pending offers, then declair this the first one.
                    _currentOfferData = _currentOfferData ?? CreateNewProduct(spenderType, DateTime.UtcNow, ProductOrder);
                }
                else
                {
                    // Without stats the Low list is used and the pending queue is left untouched.
                    _currentOfferData = CreateNewProduct(SpenderType.Low, DateTime.UtcNow, ProductOrder);
                }

                if (_currentOfferData != null)
                {
                    // An unknown id leaves _currentIAPProduct null, so listeners get false and the
                    // next Update tries again.
                    _currentIAPProduct = IAPManager.Instance.GetProduct(_currentOfferData.Id);
                    CallNewOfferEvent(this, _currentIAPProduct != null);
                    Save();
                }
                else
                {
                    CallNewOfferEvent(this, false);
                    Save();
                    // Set after saving, so later Update calls return early.
                    _outOfSpecialOffers = true;
                }
            }
        }

        // Get the time the special offer is valid until.
        public override DateTime GetEndTime()
        {
            if (_currentOfferData != null)
            {
                return _currentOfferData.GetEndTime();
            }
            // With no current offer this returns default(DateTime).
            return new DateTime();
        }

        // Update our Special Offer status.
        public override void Update()
        {
            // Every call reruns the checks, but RefreshOffer only rebuilds when the offer is
            // missing, bought or expired.
            RefreshOffer();
        }

        // Get the current special offer.
        public override IAPProduct GetProduct()
        {
            return _currentIAPProduct;
        }
    }
}
