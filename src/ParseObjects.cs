/*
 * Lazily created singleton that loads and caches game data tables. Config tables are read from
 * text assets under "data/" on first access and kept until they are reset or cleared. Per-player
 * state (offers, sales, obritras, balance, timers, news, despawned resources, actions log) is read
 * from persistent storage, and each setter writes it back. Some getters cache on a bool flag and
 * others on a null check. Because of that, ResetInit, which clears only flags, reloads some tables
 * and leaves others cached.
 */
using System.Collections.Generic;
using Survival.Obritra;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Sales;
using Survival.Interface.RewardedChest;
using Survival.Save;
using Survival.Timer;
using UnityEngine;

/// <summary>
/// Паттерн Singleton
/// </summary>
public class ParseObjects
{

    private static ParseObjects _instance;

    /// <summary>
    /// Creates the shared object on first access and returns that same object afterwards; the
    /// getter has no locking around creation.
    /// </summary>
    public static ParseObjects instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ParseObjects();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Prefix for the text-asset tables; each property appends its table name, so "data/" + "items"
    /// gives "data/items".
    /// </summary>
    private const string dataPath = "data/";

    #region items
    /// <summary>
    /// The flag is raised before loading, so the table is read at most once until ResetInit clears
    /// it, even if the load returned null.
    /// </summary>
    private bool          itemsIsinit;
    private ItemCollection _items;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public ItemCollection items
    {
        get
        {
            if (!itemsIsinit)
            {
                itemsIsinit = true;
                // Because the flag is already true here, a load that throws is not retried; later
                // reads return the unset field.
                _items = ItemCollection.LoadFromTextAsset(dataPath + "items");
            }
            return _items;
        }
    }
    #endregion

    #region defaultValue
    /// <summary>
    /// Same flag-guarded, load-once caching as items, reading the default_value table.
    /// </summary>
    private bool               defaultValueIsinit;
    private DefaultCollection _defaultValue;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public DefaultCollection defaultValue
    {
        get
        {
            if (!defaultValueIsinit)
            {
                defaultValueIsinit = true;
                _defaultValue = DefaultCollection.LoadFromTextAsset(dataPath + "default_value");
            }
            return _defaultValue;
        }
    }
    #endregion



    #region recipes
    private bool          recipesIsinit;
    private RecipeCollection _recipes;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public RecipeCollection recipes
    {
        get
        {
            if (!recipesIsinit)
            {
                recipesIsinit = true;
                // ClearRecipes resets this flag and drops the cached object, so the next read
                // loads the table again.
                _recipes = RecipeCollection.LoadFromTextAsset(dataPath + "recipes");
            }
            return _recipes;
        }
    }
    #endregion

    #region npcs

    private bool       npcsIsinit;
    private NPCCollection _npcs;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public NPCCollection npcs
    {
        get
        {
            if (!npcsIsinit)
            {
                npcsIsinit = true;
                // npcs and resources follow the same load-once pattern, and ResetInit clears both
                // flags.
                _npcs = NPCCollection.LoadFromTextAsset(dataPath + "npcs");
            }
            return _npcs;
        }
    }
    #endregion

    #region Resourses
    private bool                 resourcesIsinit;
    private ResourcesCollection _resources;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public ResourcesCollection resources
    {
        get
        {
            if (!resourcesIsinit)
            {
                resourcesIsinit = true;
                _resources = ResourcesCollection.LoadFromTextAsset(dataPath + "resources");
            }
            return _resources;
        }
    }
    #endregion

    #region Despawned Resourses
    /// <summary>
    /// Player state rather than config: it comes from persistent storage and is saved again on
    /// every assignment.
    /// </summary>
    private bool                      _despawnedResourcesInit;
    private DespawnedResCollection _despawnedResources;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public DespawnedResCollection DespawnedResources
    {
        get
        {
            if (!_despawnedResourcesInit)
            {
                _despawnedResourcesInit = true;
                // Persistent state is read from the "data" folder under
                // Application.persistentDataPath, not from the "data/" text assets.
                _despawnedResources = DespawnedResCollection.LoadFromPersistentData(Application.persistentDataPath + "/data");
            }
            return _despawnedResources;
        }
        set
        {
            // The setter caches and saves in one step but leaves the flag alone. A value assigned
            // before the first read is therefore replaced by the load that read performs.
            _despawnedResources = value;
            DespawnedResCollection.SaveCurrentUserDespawnedRes(_despawnedResources);
        }
    }

    #endregion

    #region shop --------------------------
    private bool        shopIsinit;
    private ShopCollection _shop;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public ShopCollection shop
    {
        get
        {
            if (!shopIsinit)
            {
                shopIsinit = true;
                // ResetInit clears only this flag; ClearShop also drops the cached object.
                _shop = ShopCollection.LoadFromTextAsset(dataPath + "shop");
            }
            return _shop;
        }
    }


    #endregion

    #region offers, sales ----------
    private bool                          _offersIsInit;
    private OffersCollections           _offers;
    private bool                 _salesIsInit;
    private SalesCollection _sales;


    /// <summary>
    /// Получаем объекты
    /// </summary>
    public OffersCollections Offers
    {
        get
        {
            // A null cache also triggers a reload, so a load that returned null is tried again on
            // every read.
            if (!_offersIsInit || _offers == null)
            {
                _offersIsInit = true;
                _offers = OffersCollections.LoadFromTextAsset(dataPath + "offer");
            }
            return _offers;
        }
    }
    public SalesCollection Sales
    {
        get
        {
            if (!_salesIsInit)
            {
                _salesIsInit = true;
                // Sales uses the plain flag check, so a null result stays cached until ResetInit.
                _sales = SalesCollection.LoadFromTextAsset(dataPath + "sales");
            }
            return _sales;
        }
    }

    private bool         _currentUserOffersInit;
    private CurrentUserOffers _currentUserOffers;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public CurrentUserOffers CurrentUserOffers
    {
        get
        {
            if (!_currentUserOffersInit)
            {
                _currentUserOffersInit = true;
                // Per-player offer state lives in persistent storage, and ResetInit clears this
                // flag so the next read reloads it.
                _currentUserOffers = CurrentUserOffers.LoadFromPersistentData(Application.persistentDataPath + "/data");

                // Right after loading, each of the eight arrays that is missing is replaced with
                // an empty one, so callers can iterate them without null checks. This fix-up runs
                // only on load, not for objects assigned through the setter.
                if (_currentUserOffers.CachedTimedOffers == null)
                    _currentUserOffers.CachedTimedOffers = (TimedOffer[])System.Array.CreateInstance(typeof(TimedOffer), 0);
                if (_currentUserOffers.BuyedOffers == null)
                    _currentUserOffers.BuyedOffers = (Offer[])System.Array.CreateInstance(typeof(Offer), 0);
                if (_currentUserOffers.LookedOffers == null)
                    _currentUserOffers.LookedOffers = (Offer[])System.Array.CreateInstance(typeof(Offer), 0);
                if (_currentUserOffers.ActiveAutoOffers == null)
                    _currentUserOffers.ActiveAutoOffers = (AutoOffer[])System.Array.CreateInstance(typeof(AutoOffer), 0);
                if (_currentUserOffers.CachedAutoOfferLists == null)
                    _currentUserOffers.CachedAutoOfferLists = new IndividualOffersCollection[0];
                if (_currentUserOffers.CurrentTimedOffers == null)
                    _currentUserOffers.CurrentTimedOffers = (TimedOffer[])System.Array.CreateInstance(typeof(TimedOffer), 0);
                if (_currentUserOffers.CachedSubscriptions == null)
                    _currentUserOffers.CachedSubscriptions = (Subscription[])System.Array.CreateInstance(typeof(Subscription), 0);
                if (_currentUserOffers.CurrentSubscriptions == null)
                    _currentUserOffers.CurrentSubscriptions = (Subscription[])System.Array.CreateInstance(typeof(Subscription), 0);
            }
            return _currentUserOffers;
        }
        set
        {
            _currentUserOffers = value;
            // Assignment saves straight away through SaveCurrentUserOffers.
            CurrentUserOffers.SaveCurrentUserOffers(_currentUserOffers);
        }
    }

    private bool         _currentUserSaleInit;
    private CurrentUserSale _currentUserSale;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public CurrentUserSale CurrentUserSale
    {
        get
        {
            // Caching here depends on the field being null rather than on the flag. Once loaded,
            // the object stays cached, and ResetInit clearing _currentUserSaleInit does not reload
            // it.
            if (_currentUserSale == null)
            {
                _currentUserSaleInit = true;
                _currentUserSale = CurrentUserSale.LoadFromPersistentData(Application.persistentDataPath + "/data");
            }
            return _currentUserSale;
        }
        set
        {
            _currentUserSale = value;
            // Assignment saves straight away through SaveCurrentUserSales.
            CurrentUserSale.SaveCurrentUserSales(_currentUserSale);
        }
    }

    #endregion

    #region obritra
    private bool                        _currentUserObritrasInit;
    private CurrentObritrasCollection _currentUserObritras;

    public CurrentObritrasCollection CurrentUserObritras
    {
        get
        {
            // Loaded once while the field is null. The steps below then ensure that Completed,
            // Started and Failed each hold three empty reactive collections.
            if (_currentUserObritras == null)
            {
                _currentUserObritrasInit = true;
                _currentUserObritras =
                    CurrentObritrasCollection.LoadFromPersistentData(Application.persistentDataPath + "/data");
                // A list that is null is created and a list that is empty is padded to three
                // entries. A list that already has entries is kept as loaded, whatever its count.
                if (_currentUserObritras.Completed == null)
                {
                    // Entries are UniRx ReactiveCollections, so subscribers are notified when
                    // obritras are added or removed.
                    _currentUserObritras.Completed = new System.Collections.Generic.List<UniRx.ReactiveCollection<Obritra>>();
                    for (int i = 0; i < 3; i++)
                        _currentUserObritras.Completed.Add(new UniRx.ReactiveCollection<Obritra>());
                }
                else if (_currentUserObritras.Completed.Count == 0)
                {
                    for (int i = 0; i < 3; i++)
                        _currentUserObritras.Completed.Add(new UniRx.ReactiveCollection<Obritra>());
                }

                if (_currentUserObritras.Started == null)
                {
                    _currentUserObritras.Started = new System.Collections.Generic.List<UniRx.ReactiveCollection<Obritra>>();
                    for (int i = 0; i < 3; i++)
                        _currentUserObritras.Started.Add(new UniRx.ReactiveCollection<Obritra>());
                }
                else if (_currentUserObritras.Started.Count == 0)
                {
                    for (int i = 0; i < 3; i++)
                        _currentUserObritras.Started.Add(new UniRx.ReactiveCollection<Obritra>());
                }

                if (_currentUserObritras.Failed == null)
                {
                    _currentUserObritras.Failed = new System.Collections.Generic.List<UniRx.ReactiveCollection<Obritra>>();
                    for (int i = 0; i < 3; i++)
                        _currentUserObritras.Failed.Add(new UniRx.ReactiveCollection<Obritra>());
                }
                else if (_currentUserObritras.Failed.Count == 0)
                {
                    for (int i = 0; i < 3; i++)
                        _currentUserObritras.Failed.Add(new UniRx.ReactiveCollection<Obritra>());
                }
            }
            return _currentUserObritras;
        }
        set
        {
            _currentUserObritras = value;
            // Assignment caches the collection and saves it through SaveCurrentObritras.
            CurrentObritrasCollection.SaveCurrentObritras(_currentUserObritras);
        }
    }

    #endregion

    #region StarsBalansPlayer
    private bool                       _currentBalanceInit;
    private BalanceDataCollection _currentBalance;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public BalanceDataCollection CurrentBalance
    {
        get
        {
            // Balance follows the same null-checked caching as the other per-player state.
            if (_currentBalance == null)
            {
                _currentBalanceInit = true;
                _currentBalance = BalanceDataCollection.LoadFromPersistentData(Application.persistentDataPath + "/data");
            }
            return _currentBalance;
        }
        set
        {
            _currentBalance = value;
            // While the static IsSaveWhenChange is false, assignment only updates the cache;
            // nothing is written until a later assignment with the switch on.
            if (IsSaveWhenChange)
            {
                BalanceDataCollection.SaveCurrentBalance(_currentBalance);
            }
        }
    }
    #endregion

    #region timer
    private bool               _timerCollectionInit;
    private TimerCollection _timerCollection;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public TimerCollection TimerCollection
    {
        get
        {
            if (_timerCollection == null)
            {
                _timerCollectionInit = true;
                // Timers load once while the field is null, and assignment saves them through
                // SaveTimers.
                _timerCollection =
                    TimerCollection.LoadFromPersistentData(Application.persistentDataPath + "/data");
            }
            return _timerCollection;
        }
        set
        {
            _timerCollection = value;
            TimerCollection.SaveTimers(_timerCollection);
        }
    }
    private bool _timerCachedBannerInit;

    private bool           _timerResPetCollectionInit;
    private PetResurrectionTimersCollection _timerResPetCollection;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public PetResurrectionTimersCollection TimerResPetCollection
    {
        get
        {
            if (_timerResPetCollection == null)
            {
                _timerResPetCollectionInit = true;
                // Pet resurrection timers use the same null-checked load and save-on-assign
                // pattern as TimerCollection.
                _timerResPetCollection =
                    PetResurrectionTimersCollection.LoadFromPersistentData(Application.persistentDataPath + "/data");
            }
            return _timerResPetCollection;
        }
        set
        {
            _timerResPetCollection = value;
            PetResurrectionTimersCollection.SaveTimers(_timerResPetCollection);
        }
    }
    #endregion

    #region ActionsLog
    private bool             _atomicActionsLogInit;
    private AtomicActionsLog _atomicActionsLog;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public AtomicActionsLog ActionsLog
    {
        get
        {
            if (_atomicActionsLog == null)
            {
                _atomicActionsLogInit = true;
                _atomicActionsLog =
                    AtomicActionsLog.LoadFromPersistentData(Application.persistentDataPath + "/data");
            }
            return _atomicActionsLog;
        }
        set
        {
            // A null assignment is ignored, so the current log object is kept and nothing is
            // saved.
            if (value != null)
            {
                _atomicActionsLog = value;
                // The log is saved through AtomicActionsLog.SaveCurrentObritras.
                AtomicActionsLog.SaveCurrentObritras(_atomicActionsLog);
            }
        }
    }
    #endregion

    #region ObritraConfig
    private ObritraConfigCollection _obritra;

    public ObritraConfigCollection obritra
    {
        get
        {
            if (_obritra == null)
            {
                // The obritra config loads from its text asset whenever the cache is null.
                _obritra = ObritraConfigCollection.LoadFromTextAsset(dataPath + "obritra");
            }
            return _obritra;
        }
        // The assigned value is discarded: any assignment just nulls the cache, so the next read
        // loads the obritra table again.
        set { _obritra = null; }
    }


    #endregion

    #region RewardedChestAwardsConfig
    private RewardChestAward _rewardChest;

    public RewardChestAward RewardChest
    {
        get
        {
            if (_rewardChest == null)
            {
                // The reward chest table loads from "data/rewardChestAward" whenever the cache is
                // null.
                _rewardChest = RewardChestAward.LoadFromTextAsset(dataPath + "rewardChestAward");
            }
            return _rewardChest;
        }
        // As with obritra, any assignment only forces a reload on the next read.
        set { _rewardChest = null; }
    }


    #endregion

    #region Relics
    private bool         rouletteIsinit;
    private RouletteCollection _roulette;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public RouletteCollection roulette
    {
        get
        {
            if (!rouletteIsinit)
            {
                rouletteIsinit = true;
                // The roulette table is flag-guarded like items; ClearRoulette also drops the
                // cached object.
                _roulette = RouletteCollection.LoadFromTextAsset(dataPath + "roulette");
            }
            return _roulette;
        }
    }

    #endregion

    #region Daily Rewards
    private bool           dailyRewardIsinit;
    private DailyRewardCollection _dailyReward;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public DailyRewardCollection dailyReward
    {
        get
        {
            if (!dailyRewardIsinit)
            {
                dailyRewardIsinit = true;
                // The daily_rewards table is flag-guarded; ClearDailyReward resets both the flag
                // and the cache.
                _dailyReward = DailyRewardCollection.LoadFromTextAsset(dataPath + "daily_rewards");
            }
            return _dailyReward;
        }
    }
    #endregion

    #region isTest
    private bool         isTestIsinit;
    private TestCollection _isTest;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public TestCollection isTest
    {
        get
        {
            if (!isTestIsinit)
            {
                isTestIsinit = true;
                // The "test" table is flag-guarded and reset by ResetInit.
                _isTest = TestCollection.LoadFromTextAsset(dataPath + "test");
            }
            return _isTest;
        }
    }
    #endregion

    #region News
    private bool              _newsIsInit;
    private NewsCollection _news;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public NewsCollection News
    {
        get
        {
            // Like Offers, a null cache also forces a reload; ResetInit leaves _newsIsInit set, so
            // only a null cache reloads it.
            if (!_newsIsInit || _news == null)
            {
                _newsIsInit = true;
                _news = NewsCollection.LoadFromTextAsset(dataPath + "news");
            }
            return _news;
        }
    }

    private bool         _currentUserNewsInit;
    private CurrentUserNews _currentUserNews;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public CurrentUserNews CurrentUserNews
    {
        get
        {
            // ResetInit does not clear _currentUserNewsInit, so after the first load this object
            // stays cached for the life of the instance.
            if (!_currentUserNewsInit)
            {
                _currentUserNewsInit = true;
                _currentUserNews = CurrentUserNews.LoadFromPersistentData(Application.persistentDataPath + "/data");

                // A missing news array becomes an empty one, so callers can iterate CurrentNews
                // safely.
                if (_currentUserNews.CurrentNews == null)
                    _currentUserNews.CurrentNews = new News[0];
            }
            return _currentUserNews;
        }
        set
        {
            _currentUserNews = value;
            CurrentUserNews.SaveCurrentUserNews(_currentUserNews);
        }
    }
    #endregion

    #region sponsorship
    private bool               _essensesIsInit;
    private EssencesCollection _essenses;

    /// <summary>
    /// Получаем объекты
    /// </summary>
    public EssencesCollection Essences
    {
        get
        {
            // Essences reload when either the flag is false or the cache is null, reading the
            // "essenses" table.
            if (!_essensesIsInit || _essenses == null)
            {
                _essensesIsInit = true;
                _essenses = EssencesCollection.LoadFromTextAsset(dataPath + "essenses");
            }
            return _essenses;
        }
    }
    #endregion

    /// <summary>
    /// Пересоздать таблицы при следующей загрузки
    /// </summary>
    public static void Reset()
    {
        // Goes through the instance getter, so a reset also creates the singleton if it doesn't
        // exist yet.
        instance.ResetInit();
    }

    /// <summary>
    /// Only flags are cleared; cached objects stay in place until a flagged property is read again.
    /// DespawnedResources, News, CurrentUserNews, Essences and every null-checked property
    /// (CurrentUserSale, CurrentUserObritras, CurrentBalance, both timer sets, ActionsLog, obritra,
    /// RewardChest) keep their cached objects.
    /// </summary>
    public void ResetInit()
    {
        itemsIsinit = false;
        recipesIsinit = false;
        npcsIsinit = false;
        resourcesIsinit = false;
        shopIsinit = false;
        rouletteIsinit = false;
        dailyRewardIsinit = false;
        _salesIsInit = false;
        _offersIsInit = false;
        _currentUserSaleInit = false;
        _currentUserOffersInit = false;
        defaultValueIsinit = false;
        isTestIsinit = false;

    }

    /// <summary>
    /// Each Clear method resets one table's flag and also drops its cached object, so the next read
    /// reloads that table and the old object can be garbage-collected.
    /// </summary>
    public void ClearRecipes()
    {
        recipesIsinit = false;
        _recipes = null;
    }

    public void ClearShop()
    {
        shopIsinit = false;
        _shop = null;
    }

    public void ClearRoulette()
    {
        rouletteIsinit = false;
        _roulette = null;
    }

    public void ClearDailyReward()
    {
        dailyRewardIsinit = false;
        _dailyReward = null;
    }

    /// <summary>
    /// The constructor is public, so objects can also be created apart from the shared instance.
    /// </summary>
    public ParseObjects()
    {
    }

    /// <summary>
    /// Static switch that, within this class, only the CurrentBalance setter reads.
    /// </summary>
    public static bool IsSaveWhenChange = true;
}
