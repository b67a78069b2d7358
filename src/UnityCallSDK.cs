using System;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Survival.Interface.Game.Offer;
using Assets.Sdk.Scripts;
public class UnityCallSDK : MonoBehaviour
{
    public int mapId;//地图类型(1:地表;2:异星;3:海底)
    public int levelId;

    public static float timer = 0;
    public static bool timeDone = false;

    public static UnityCallSDK Instance;

    public float hitNumber = 0;
    public int currentSceneIndex;
    [HideInInspector]
    public bool loadingDoing = false;

    private static AndroidJavaClass U3dPlugin;
    private const string SDK_JAVA_CLASS = "com.xstargame.sdk.U3dPlugin";

    public string stageId;
    public string selectingDifficulty;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public static void U3dCallSDK(string funcName, params object[] obj)
    {
        if (funcName == "113") {
            Instance.loadingDoing = true;//incomingID值是113 标记此广告开启
        }
        Debug.Log(funcName + "   检查");
        try
        {
            string objName = "";
            if (obj != null)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    objName = objName + obj[i].ToString() + ",";
                }
            }
            Debug.Log(funcName + ":" + objName);

            //Android封装调用
            if (U3dPlugin == null)
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            if (U3dPlugin == null)
            {
                Debug.Log("not find java class"+ SDK_JAVA_CLASS);
                return;
            }
            string arg1 = "strNull";
            string arg2 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                arg1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                arg1 = obj[0].ToString();
                arg2 = obj[1].ToString();
            }

            U3dPlugin.CallStatic("U3dCallIOS", funcName, arg1, arg2);
        }
        catch (Exception e)
        {
            Debug.Log("not find func"+e);
        }
    }

    public static void U3dCallSDKGameProgress(string funcName, string arg1, string arg2 = null, string arg3 = null, string arg4 = null)
    {
        try
        {
            if (U3dPlugin == null)
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            if (U3dPlugin == null)
            {
                Debug.Log("not find java class"+ SDK_JAVA_CLASS);
                return;
            }
            if (arg1 == null)
            {
                arg1 = "";
            }
            if (arg2 == null)
            {
                arg2 = "";
            }
            if (arg3 == null)
            {
                arg3 = "";
            }
            if (arg4 == null)
            {
                arg4 = "";
            }
            U3dPlugin.CallStatic("getGameProgress", funcName, arg1, arg2, arg3,arg4);
        }
        catch (Exception e)
        {
            Debug.Log("not find func"+e);
        }
    }
    
    public static void U3dCallSDKGameProgressZYSDK(string key, string value)
    {
        try
        {
            if (U3dPlugin == null)
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            if (U3dPlugin == null)
            {
                Debug.Log("not find java class"+ SDK_JAVA_CLASS);
                return;
            }
            U3dPlugin.CallStatic("getGameProgressZYSDK", key, value);
        }
        catch (Exception e)
        {
            Debug.Log("not find func"+e);
        }
    }


    //发送消息
    public static string[] U3dCallSDKReturnString(string funcName, params object[] obj)
    {
        try
        {
            Debug.Log("abc + 查询 " + funcName);

            //Android封装调用
            if (U3dPlugin == null)
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);

            string arg1 = "strNull";
            string arg2 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                arg1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                arg1 = obj[0].ToString();
                arg2 = obj[1].ToString();
            }

            return U3dPlugin.CallStatic<string>("U3dCallIOSBackString", funcName, arg1, arg2).Split(',');
        }
        catch (Exception e)
        {
            Debug.Log("not find func");
            return "0".Split(',');
        }
    }


    //不删除 代码里引用的  取反引 即可
    [HideInInspector]
    public readonly bool isADsOpen = true;

    public int soundState = -1;
    public int musicState = -1;
    public int index = -1;
    private int bannerState = -1;


    /*------------------------以下是新需求--------------------------------*/

    public bool OpenBannerNow = false;
    public bool isStart = false;
    Data dataMessage;
    bool isTwo = false;
    public float fiftyTime = 0;
    GameObject tempMissionl;

    public bool isPaush = false;

    [HideInInspector]
    public bool isLoading = false;//判断选择界面是否loading

    public bool opened = false;//当前Banner状态 false是未展示 true是展示
    private float updateTime = 0f;
    private float closedUpdateTime;

    public delegate void GetStateFunc(Data _message);
    static Dictionary<string,GetStateFunc> listEvent = new Dictionary<string,GetStateFunc>();

     public void OpenBanner()
    { 
        if (!isADsOpen) return;

        if (!opened)
        {
            SendQueryStateID(ADsID.OpenBannerTop, Banner);
        }
    }


    public int num = 0;
    public bool isStartTime = false;

    public int eightNumber = 0;
    public bool isStartTimeEight = false;
    Thread threadEight;

    public float lastInterval;

    float updateInterval;//更新时间


    #region 设置广告刷新频率

    void TimeManager()
    {
        float timeNow = Time.realtimeSinceStartup;

        if (timeNow > lastInterval + updateInterval)
        {
            lastInterval = timeNow;
            OpenBanner();
        }
    }

    public void Banner(Data message)
    {
        Debug.Log("打开Banner");
        string _state = message.state;
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.OpenBannerTop);
            updateTime = float.Parse(message.timeInterval);
            closedUpdateTime = float.Parse(message.act);
        }
        if (_state == "0")
        {
            updateTime = 30f;
        }
        updateInterval = updateTime;
    }


    public void CloseBanner()
    {
        if (!isADsOpen) return;

        opened = true;
        OpenBannerNow = true;
        Debug.Log("关闭  Banner");
        U3dCallSDK(ADsID.CloseBanner);
    }

    /// <summary>
    /// 发送一个查询广告是否开启 ID
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_callBackEvent">回调</param>
    public static void SendQueryStateID(string _id, GetStateFunc _callBackEvent)
    {
        if (listEvent.ContainsKey(_id))
        {
            listEvent[_id] = _callBackEvent;
        }
        else
        {
            listEvent.Add(_id, _callBackEvent);
        }

        try
        {
            if (U3dPlugin == null)
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            if (U3dPlugin == null)
            {
                Debug.Log("not find java class"+ SDK_JAVA_CLASS);
                return;
            }
            string[] obj = new string[] { "", "" };
            string arg1 = "strNull";
            string arg2 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                arg1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                arg1 = obj[0].ToString();
                arg2 = obj[1].ToString();
            }
            string returnMessage = U3dPlugin.CallStatic<string>("getAndRe", _id, arg1, arg2);
        }
        catch (Exception e)
        {
            Debug.LogError("发送查询状态id 出错");
        }
    }

    public void ThreadGetState(string message)
    {
        dataMessage = JsonUtility.FromJson<Data>(message);
        if (listEvent.ContainsKey(dataMessage.id))
        {
            listEvent[dataMessage.id](dataMessage);
            listEvent.Remove(dataMessage.id);
        }
        else
        {
            Debug.LogError("异步查询状态 出错");
        }
    }

    public bool startTime = true;
    float waiteTime = 50;//时间设置50

     public void InsertAD_01()
    {
    }

    public void StartAds()
    {
    }


    /// <summary>
    /// 50秒计时
    /// </summary>
    public void StartFifty()
    {
        if (!startTime)
        {
            fiftyTime += Time.deltaTime;
            if (fiftyTime >= waiteTime)
            {
                SendQueryStateID(ADsID.InsertAD_01, Fifty);
                startTime = true;
                fiftyTime = 0;
                Debug.Log("50s显示一次广告");
            }
        }
    }

    void CancelStart()
    {
        isTwo = false;
    }


    void Fifty(Data message)
    {
        string _state = message.state;
        Debug.Log("50秒状态" + _state);

        if (_state == "1" || _state == "3")
        {
            if (MaskMgr._Instance)
                MaskMgr._Instance.Show();
            Time.timeScale = 0;

            waiteTime = float.Parse(message.timeInterval);
            U3dCallSDK(ADsID.InsertAD_01);
        }
    }


    //服facebook事件统计
    public static void U3dCallFireBase(string id, string parameter, params object[] obj)
    {
        try
        {
            string objName = "";
            if (obj != null)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    objName = objName + obj[i].ToString() + ",";
                }
            }
            Debug.Log(id + ":" + objName);

            //Android封装调用
            if (U3dPlugin == null)
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            if (U3dPlugin == null)
            {
                Debug.Log("not find java class"+ SDK_JAVA_CLASS);
                return;
            }
            string arg1 = "strNull";
            string arg2 = "strNull";
            string arg3 = "strNull";
            if (obj != null && obj.Length == 1)
            {
                arg1 = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                arg1 = obj[0].ToString();
                arg2 = obj[1].ToString();
            }
            else if (obj != null && obj.Length == 3)
            {
                arg1 = obj[0].ToString();
                arg2 = obj[1].ToString();
                arg3 = obj[2].ToString();
            }

            U3dPlugin.CallStatic("getGameProgress", id, parameter, arg1, arg2, arg3);
        }
        catch (Exception e)
        {
            Debug.Log("not find func" + e);
        }
    }




    public void StartTime()
    {
        Thread thr = new Thread(ThreadTime);
        thr.Start();
    }

    void ThreadTime()
    {
        while (true)
        {
            Thread.Sleep(1000);
            if (num == 0)
            {
                Thread.CurrentThread.Abort();
                return;
            }
            num--;
        }
    }

    public void StartTimeEight()
    {

        Thread thr = new Thread(ThreadTimeEight);
        threadEight = thr;
        thr.Start();
    }

    void ThreadTimeEight()
    {
        while (true)
        {
            Thread.Sleep(1000);
            if (eightNumber == 0)
            {
                Thread.CurrentThread.Abort();
                return;
            }
            eightNumber--;
        }
    }

    public void StopThread()
    {
        threadEight?.Abort();
        Debug.Log("停止线程");
    }

    #endregion

    #region 功能广告

    System.Action _closeUI;
    public void U3dCallSDKAction(System.Action closeUI,string funcName)
    {
        _closeUI = closeUI;
        U3dCallSDK(funcName, new string[] { funcName });
    }

    

    public bool isInitSucced = false;
    //初始化
    public bool startProtection = false;
    public System.Action InitAndroidAction;
    public void InitAndroid(System.Action _InitAndroid)
    {
        Debug.Log("InitAndroid");
        U3dCallSDK(ADsID.initAndroid);
        InitAndroidAction = _InitAndroid;
    }

    public System.Action KaiPingAction;
    //开屏
    public void KaiPing()
    {

        string _state = U3dCallSDKReturnString(ADsID.KaiPing)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.KaiPing);
            if (UnityEngine.PlayerPrefs.GetInt("KaiPingNumber") == 0)
            {
                UnityEngine.PlayerPrefs.SetInt("KaiPingNumber", 1);
                U3dCallSDKGameProgress("KaiPingNumber", null, null, null, null);
            }
            U3dCallSDKGameProgress("KaiPingTimes", null, null, null, null);
        }
    }

    public bool isOffOrOn;

    private void DelayToOpenADs()
    {
        UnityEngine.PlayerPrefs.SetInt(PlayerPrefsIDS.CheckFirstInGame, 1);
    }


    //信息面板
    public void InformationBoard()
    {
        if (UnityEngine.PlayerPrefs.GetInt(PlayerPrefsIDS.CheckFirstInGame) == 0) return;

        string _state = U3dCallSDKReturnString(ADsID.InformationBoard)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.InformationBoard);
        }
    }


    System.Action LoadingSuccess;
    public bool isOnceAdsEight = true;

    //默认关闭
    public bool isLoadingFinish = true;
    public void Loading(System.Action _LoadingSuccess)
    {
        if (UnityEngine.PlayerPrefs.GetInt(PlayerPrefsIDS.CheckFirstInGame) == 0) return;

        LoadingSuccess = _LoadingSuccess;
        string _state = U3dCallSDKReturnString(ADsID.Loading)[0];
        if (_state == "1" || _state == "3")
        {
            Instance.isLoadingFinish = false;
            U3dCallSDK(ADsID.Loading);
            Instance.startTime = true;
            if (MaskMgr._Instance)
                MaskMgr._Instance.Show();
        }
        else
        {
            if (LoadingSuccess is not null)
                LoadingSuccess();
        }
    }


    public void LoadSuccessed()
    {
        LoadingSuccess();
    }

    
    //打开关卡界面
    public void OpenPackPannel()
    {
        if (UnityEngine.PlayerPrefs.GetInt(PlayerPrefsIDS.CheckFirstInGame) == 0)
        {
            return;
        }

        Debug.Log("打开关卡界面");
        string _state = U3dCallSDKReturnString(ADsID.PackPannel)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.PackPannel);
            if (MaskMgr._Instance)
                MaskMgr._Instance.Show();
        }
    }

    //打开任务界面
    public void OpenQuestPannel()
    {
        if (UnityEngine.PlayerPrefs.GetInt(PlayerPrefsIDS.CheckFirstInGame) == 0) return;
        
        string _state = U3dCallSDKReturnString(ADsID.QuestPannel)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.QuestPannel);
            if (MaskMgr._Instance)
                MaskMgr._Instance.Show();
        }
    }

    //打开死亡界面
    public void OpenDeathPannel()
    {
        if (UnityEngine.PlayerPrefs.GetInt(PlayerPrefsIDS.CheckFirstInGame) == 0) return;

        string _state = U3dCallSDKReturnString(ADsID.ResurrectPannel)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.ResurrectPannel);
            if (MaskMgr._Instance)
                MaskMgr._Instance.Show();
        }
    }

    //打开Icon1界面
    public void IconAd1()
    {
        string _state = U3dCallSDKReturnString(ADsID.IconAd1)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.IconAd1);
        }
    }


    //打开Icon2界面
    public void IconAd2()
    {
        string _state = U3dCallSDKReturnString(ADsID.IconAd2)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.IconAd2);
        }
    }


    /*------------------------功能广告--------------------------------*/
    System.Action ResurrectAction;
    //复活
    public void Resurrect(System.Action action) //有广告
    {
        string _state = U3dCallSDKReturnString(ADsID.Resurrect)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.Resurrect);
        }
        else
        {
            if (DialogMgr._Instance)
                DialogMgr._Instance.ShowDialog("暂无广告");
        }
        ResurrectAction = action;
    }
    System.Action Video_HPAction;
    //手机血量-视频
    public void Video_HP(System.Action action) //新功能--开魔法
    {
        string _state = U3dCallSDKReturnString(ADsID.Video_HP)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.Video_HP);
        }
        else
        {
            if (DialogMgr._Instance)
                DialogMgr._Instance.ShowDialog("暂无广告");

            if (Time.timeScale != 1)
                Time.timeScale = 1;
        }
        Video_HPAction = action;
    }

    System.Action Video_MPAction;
    //手机蓝条-视频
    public void Video_MP(System.Action action) //新功能--加技能点
    {
        string _state = U3dCallSDKReturnString(ADsID.Video_MP)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.Video_MP);
        }
        else
        {
            if (DialogMgr._Instance)
                DialogMgr._Instance.ShowDialog("暂无广告");

            if (Time.timeScale != 1)
                Time.timeScale = 1;
        }
        Video_MPAction = action;
    }

    System.Action Video_PetHPAction;
    //手机宠物SKT-视频
    public void Video_PetHP(System.Action action) //更新皮肤
    {
        string _state = U3dCallSDKReturnString(ADsID.Video_PetHP)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.Video_PetHP);
        }
        else
        {
            if (DialogMgr._Instance)
                DialogMgr._Instance.ShowDialog("暂无广告");

            if (Time.timeScale != 1)
                Time.timeScale = 1;
        }
        Video_PetHPAction = action;
    }

    System.Action DropGiftAction;
    //冷却界面免费金币
    public void DropGift(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.DropGift)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.DropGift);
        }
        else
        {
            if (DialogMgr._Instance)
                DialogMgr._Instance.ShowDialog("暂无广告");

            if (Time.timeScale != 1)
                Time.timeScale = 1;
        }
        DropGiftAction = action;
    }

    System.Action BaseGiftAction;
    //主界面免费金币
    public void BaseGift(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.BaseGift)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.BaseGift);
        }
        else
        {
            if (DialogMgr._Instance)
                DialogMgr._Instance.ShowDialog("暂无广告");
        }
        BaseGiftAction = action;
    }

    System.Action Free_GoldAction;
    //不开心宝箱免费
    public void FreeGoldCoin(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.FreeGold)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.FreeGold);
        }
        else
        {
            if (DialogMgr._Instance)
                DialogMgr._Instance.ShowDialog("暂无广告");
        }
        Free_GoldAction = action;
    }

    System.Action CurrencyGiftAction;
    public void CurrencyGift(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.CurrencyGift)[0];
        if (_state == "1" || _state == "3")
        {
            U3dCallSDK(ADsID.CurrencyGift);
        }
        else
        {
            if (DialogMgr._Instance)
                DialogMgr._Instance.ShowDialog("暂无广告");
        }
        CurrencyGiftAction = action;
    }

    System.Action PrimitiveManGiftAction;
    //购买——元始人
    public void BuyPrimitiveManGift(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.PrimitiveManGift)[0];
        if (_state == "0")
        {
            PrimitiveManGiftAction = action;
            U3dCallSDK(ADsID.PrimitiveManGift);
        }
    }

    System.Action CrystalEggGiftAction;
    //——水晶蛋
    public void BuyCrystalEggGift(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.CrystalEggGift)[0];
        if (_state == "0")
        {
            CrystalEggGiftAction = action;
            U3dCallSDK(ADsID.CrystalEggGift);
        }
    }

    System.Action PterosaurGiftAction;
    //——翼龙
    public void BuyPterosaurGift(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.PterosaurGift)[0];
        if (_state == "0")
        {
            PterosaurGiftAction = action;
            U3dCallSDK(ADsID.PterosaurGift);
        }


    }

    System.Action MosasaurusGiftAction;
    //——沧龙
    public void BuyMosasaurusGift(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.MosasaurusGift)[0];
        if (_state == "0")
        {
            MosasaurusGiftAction = action;
            U3dCallSDK(ADsID.MosasaurusGift);
        }
    }

    System.Action Coin_84000Action;
    public void BuyCoin84000(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.Gold_84000)[0];
        if (_state == "0")
        {
            Coin_84000Action = action;
            U3dCallSDK(ADsID.Gold_84000);
        }
    }

    System.Action Coin_1200Action;
    public void BuyCoin1200(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.Gold_1200)[0];
        if (_state == "0")
        {
            Coin_1200Action = action;
            U3dCallSDK(ADsID.Gold_1200);
        }
    }
    System.Action Coin_3120Action;
    public void BuyCoin3120(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.Gold_3120)[0];
        if (_state == "0")
        {
            Coin_1200Action = action;
            U3dCallSDK(ADsID.Gold_3120);
        }
    }
    System.Action Coin_7200Action;
    public void BuyCoin7200(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.Gold_7200)[0];
        if (_state == "0")
        {
            Coin_7200Action = action;
            U3dCallSDK(ADsID.Gold_7200);
        }
    }
    System.Action Coin_15600Action;
    public void BuyCoin15600(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.Gold_15600)[0];
        if (_state == "0")
        {
            Coin_15600Action = action;
            U3dCallSDK(ADsID.Gold_15600);
        }
    }
    System.Action Coin_40800Action;
    public void BuyCoin40800(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.Gold_40800)[0];
        if (_state == "0")
        {
            Coin_40800Action = action;
            U3dCallSDK(ADsID.Gold_40800);
        }
    }
    System.Action CrystalEgg_100Action;
    public void BuyCrystalEgg_100(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.CrystalEgg_100)[0];
        if (_state == "0")
        {
            CrystalEgg_100Action = action;
            U3dCallSDK(ADsID.CrystalEgg_100);
        }
    }
    System.Action CrystalEgg_1Action;
    public void BuyCrystalEgg_1(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.CrystalEgg_1)[0];
        if (_state == "0")
        {
            CrystalEgg_1Action = action;
            U3dCallSDK(ADsID.CrystalEgg_1);
        }
    }
    System.Action CrystalEgg_5Action;
    public void BuyCrystalEgg_5(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.CrystalEgg_5)[0];
        if (_state == "0")
        {
            CrystalEgg_5Action = action;
            U3dCallSDK(ADsID.CrystalEgg_5);
        }
    }
    System.Action CrystalEgg_10Action;
    public void BuyCrystalEgg_10(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.CrystalEgg_10)[0];
        if (_state == "0")
        {
            CrystalEgg_10Action = action;
            U3dCallSDK(ADsID.CrystalEgg_10);
        }
    }
    System.Action CrystalEgg_25Action;
    public void BuyCrystalEgg_25(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.CrystalEgg_25)[0];
        if (_state == "0")
        {
            CrystalEgg_25Action = action;
            U3dCallSDK(ADsID.CrystalEgg_25);
        }
    }
    System.Action CrystalEgg_50Action;
    public void BuyCrystalEgg_50(System.Action action)
    {
        string _state = U3dCallSDKReturnString(ADsID.CrystalEgg_50)[0];
        if (_state == "0")
        {
            CrystalEgg_50Action = action;
            U3dCallSDK(ADsID.CrystalEgg_50);
        }
    }



    public bool isBoardAds = false;
    public string companyName;
    public void GetCompanyName(string _companyName)
    {
        companyName = _companyName;
    }

    private uint timr1;

    #endregion


    

    public void SDKCallU3D(string s)
    {
        Debug.Log("ABCDE  收到消息：" + s);
        if (!string.IsNullOrEmpty(s))
        {
            string[] strs = s.Split('|');
            string num = strs.Length == 2 ? strs[1] : string.Empty;
            Debug.Log("SDKCallU3D.strs[0]:" + strs[0]);

            switch (strs[0])
            {
                case "106":
                    Time.timeScale = 1;
                    if (MaskMgr._Instance)
                        MaskMgr._Instance.Hide();
                    startTime = false;
                    break;

                case "113":
                    Debug.Log("loading");
                    Time.timeScale = 1;
                    Instance.startTime = false;
                    if (MaskMgr._Instance)
                        MaskMgr._Instance.Hide();
                    LoadingSuccess?.Invoke();
                    break;

                case "150"://通知SDK强退 60秒banner
                    if (closedUpdateTime != 0)
                    {
                        updateInterval = closedUpdateTime;
                        Debug.Log("关闭60秒bannner");
                    }
                    break;

                case "151":
                    if (isBoardAds)
                        Instance.InformationBoard();
                    break;

                case "153"://广告时间截取
                    if (Time.timeScale != 1)
                        Time.timeScale = 1;//广告时间截取 恢复正常时间
                    break;

                case "801"://启动页触发
                    isInitSucced = true;
                    KaiPing();
                    InitAndroidAction();
                    Debug.Log("开屏801");
                    break;

                case "802"://为了应对网络波动
                    isInitSucced = false;
                    KaiPing();
                    Debug.Log("开屏802");
                    InitAndroidAction();
                    break;

                case "105"://强退界面                  
                    if (MaskMgr._Instance)
                        MaskMgr._Instance.Hide();
                    break;

                case "118":
                    if (MaskMgr._Instance)
                        MaskMgr._Instance.Hide();
                    break;

                case "119":
                    if (MaskMgr._Instance)
                        MaskMgr._Instance.Hide();
                    break;

                case "120":
                    if (MaskMgr._Instance)
                        MaskMgr._Instance.Hide();
                    break;

                //FuncAdvertisement

                case "50":
                    if (ResurrectAction is not null)
                        ResurrectAction();
                    break;


                case "51":
                    if (Video_HPAction is not null)
                        Video_HPAction();
                    if (Time.timeScale != 1)
                        Time.timeScale = 1;
                    break;

                case "52":
                    if (Video_MPAction is not null)
                        Video_MPAction();
                    if (Time.timeScale != 1)
                        Time.timeScale = 1;
                    break;

                case "53":
                    if (Video_PetHPAction is not null)
                        Video_PetHPAction();
                    if (Time.timeScale != 1)
                        Time.timeScale = 1;
                    break;

                case "54":
                    if (DropGiftAction is not null)
                        DropGiftAction();
                    break;

                case "55":
                    if (BaseGiftAction is not null)
                        BaseGiftAction();
                    break;

                case "56":
                    if (Free_GoldAction is not null)
                        Free_GoldAction();
                    break;

                case "57":
                    if (CurrencyGiftAction is not null)
                        CurrencyGiftAction();
                    break;

                case "1"://购买开始
                    string freeVideoName1 = "first_purchase_01";
                    MyIAP.instance.Buy(freeVideoName1);

                    Offer offer = OfferChecker.Instance.GetOffer(freeVideoName1);
                    OfferChecker.Instance.AdsPropertyDelayCountSets(offer);

                    PlayerPrefs.SetString("first_purchase_01", "first_purchase_01");//购买之后记录盘点
                    break;
                case "2"://订阅
                    string freeVideoName = "subscription_001";
                    MyIAP.instance.Buy(freeVideoName);

                    Offer offerTwo = OfferChecker.Instance.GetOffer(freeVideoName);
                    OfferChecker.Instance.AdsPropertyDelayCountSets(offerTwo);

                    PlayerPrefs.SetString("subscription_001", "subscription_001");//购买之后记录盘点
                    break;
                case "3"://翼龙
                    string productName = "dino_pteranodon";
                    MyIAP.instance.Buy(productName);

                    Offer offerThree = OfferChecker.Instance.GetOffer(productName);
                    OfferChecker.Instance.AdsPropertyDelayCountSets(offerThree);

                    PlayerPrefs.SetString("dino_pteranodon", "dino_pteranodon");//购买之后记录盘点
                    break;
                case "4"://沧龙
                    string productNameFour = "dino_mosasaurus";
                    MyIAP.instance.Buy(productNameFour);

                    Offer offerFour = OfferChecker.Instance.GetOffer(productNameFour);
                    OfferChecker.Instance.AdsPropertyDelayCountSets(offerFour);

                    PlayerPrefs.SetString("dino_mosasaurus", "dino_mosasaurus");//购买之后记录盘点
                    break;
                case "5":

                    MyIAP.instance.Buy("coinpack6");
                    break;
                case "6":

                    MyIAP.instance.Buy("coinpack1");
                    break;
                case "7":

                    MyIAP.instance.Buy("coinpack2");
                    break;
                case "8":

                    MyIAP.instance.Buy("coinpack3");
                    break;
                case "9":

                    MyIAP.instance.Buy("coinpack4");
                    break;
                case "10":

                    MyIAP.instance.Buy("coinpack5");
                    break;
                case "11"://水晶蛋系列
                    MyIAP.instance.Buy("eggpack6");
                    break;
                case "12":
                    MyIAP.instance.Buy("eggpack1");
                    break;
                case "13":
                    MyIAP.instance.Buy("eggpack2");
                    break;
                case "14":
                    MyIAP.instance.Buy("eggpack3");
                    break;
                case "15":
                    MyIAP.instance.Buy("eggpack4");
                    break;
                case "16":
                    MyIAP.instance.Buy("eggpack5");
                    break;

            }
        }
    }


    #region 编辑器下模拟sdk交互

    private void Update()
    {
        if (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            if (timer <= 0)
            {
                timeDone = true;
            }
        }

#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.X))
        {
            SDKCallU3D("802" + "|0");//强退(单杀网红服务器修改)
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            SDKCallU3D("104" + "|0");
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            SDKCallU3D("71" + "|0");
        }
        if (Input.GetKeyDown(KeyCode.P)) SDKCallU3D("113" + "|0");
#endif
        if (Instance.index == 0 && UnityEngine.PlayerPrefs.GetInt(PlayerPrefsIDS.CheckFirstInGame) != 0) TimeManager();
        if (!Instance.startTime && UnityEngine.PlayerPrefs.GetInt(PlayerPrefsIDS.CheckFirstInGame) != 0) StartFifty();

#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Space)) SDKCallU3D("18" + "|0");
        if (Input.GetKeyDown(KeyCode.B)) SDKCallU3D("56" + "|0");

        if (!PressM)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                Debug.Log(111111111);
                SDKCallU3D("1" + "|0");
            }
            if (Input.GetKeyDown(KeyCode.Alpha2)) SDKCallU3D("2" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha3)) SDKCallU3D("3" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha4)) SDKCallU3D("4" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha5)) SDKCallU3D("5" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha6)) SDKCallU3D("6" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha7)) SDKCallU3D("7" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha8)) SDKCallU3D("8" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha9)) SDKCallU3D("9" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha0)) SDKCallU3D("10" + "|0");
        }

        if (Input.GetKey(KeyCode.M))
        {
            PressM = true;
            if (Input.GetKeyDown(KeyCode.Alpha1)) SDKCallU3D("11" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha2)) SDKCallU3D("12" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha3)) SDKCallU3D("13" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha4)) SDKCallU3D("14" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha5)) SDKCallU3D("15" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha6)) SDKCallU3D("16" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha7)) SDKCallU3D("17" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha8)) SDKCallU3D("18" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha9)) SDKCallU3D("19" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha0)) SDKCallU3D("20" + "|0");
        }
        if (Input.GetKey(KeyCode.N))
        {
            PressM = true;
            if (Input.GetKeyDown(KeyCode.Alpha1)) SDKCallU3D("51" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha2)) SDKCallU3D("52" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha3)) SDKCallU3D("53" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha4)) SDKCallU3D("54" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha5)) SDKCallU3D("55" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha6)) SDKCallU3D("56" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha7)) SDKCallU3D("57" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha8)) SDKCallU3D("58" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha9)) SDKCallU3D("59" + "|0");
            if (Input.GetKeyDown(KeyCode.Alpha0)) SDKCallU3D("50" + "|0");
        }
#endif
        TimerScheduler.Tick();
    }

    private bool PressM;
    #endregion

    #region 放后台与启动判断

    public bool isGuard = false;

    #endregion

}
