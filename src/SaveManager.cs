/*
 * Saves, loads and resets a game session by moving state between the live scene objects and the
 * MyPlayer instance, which does the disk or cloud write itself through its own Save and Load.
 * LoadGame(int) reads a slot through SaveController, trying the current format first and then the
 * old one, and passes the result to LoadGame(ref SaveLoad). That method resets the current
 * equipment, pet and world objects before it applies the saved state. Death handling, new games
 * and screenshots also live here and reuse the same reset steps. The serializable classes below
 * copy player items, pet, pet collection, statistics and stats into and out of their runtime
 * types.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Survival.Interface.Game.Offer;
using System;
using Survival.Interface.Game.Tutorial;

public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Asked to refresh world cells after a load, a move to the bed and a new game, each time after
    /// the character has been placed.
    /// </summary>
    public BelnoFen.Game.Utility.WorldCell.WorldToCellLoad cellLoader;
    /// <summary>
    /// Both spawn controllers get ShowDespawed before player data changes and Load after it, in
    /// LoadGame and in NewGame.
    /// </summary>
    public SpawnResourceController spawnResourceController;
    public SpawnAnimalController spawnAnimalController;

   
    void Awake()
    {
        // AutoSave must be on the same GameObject; both LoadGame and NewGame call its Load.
        autoSave = GetComponent<AutoSave>();
    }


    public void SaveOffers()
    {
        OfferChecker.Instance.SaveAllOffers();
    }

    public void SavePets()
    {       
    }

    /// <summary>
    /// Copies the live pet and character transforms into MyPlayer, writes through MyPlayer.Save,
    /// then runs and clears the optional callback. A null afterSave keeps any callback already
    /// stored, and onCloud is passed straight to MyPlayer.Save.
    /// </summary>
    public void SaveGame(Action afterSave = null, bool onCloud = false)
    {
        if (afterSave != null)
        {
            this.AfterSave = afterSave;
        }

        // The pet transform is read only when the pet is initialised, so an uninitialised pet
        // keeps whatever position and rotation it already had.
        if (MyPlayer.instance.pet.IsInit)
        {
            MyPlayer.instance.pet.position = SceneIsland.instance.tameManager.Pet.transform.position;
            MyPlayer.instance.pet.rotation = SceneIsland.instance.tameManager.Pet.transform.rotation;
        }
        MyPlayer.instance.savePosition    = UserControlPerson.instance.position;
        MyPlayer.instance.saveRotation    = UserControlPerson.instance.rotation;

        MyPlayer.instance.Save(onCloud);
        // Cleared after it runs, so the next SaveGame call does not repeat it.
        if (AfterSave != null)
        {
            AfterSave();

            AfterSave = null;
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns true as soon as either format loads and has been applied. When both fail, the error
    /// message is shown only if an old-format file exists for the slot, so an empty slot returns
    /// false without a message.
    /// </summary>
    public bool LoadGame(int slot)
    {
        SaveLoad data = new SaveLoad();
        bool result = SaveController.LoadFromDisk((int)slot, out data);
        if (result)
        {
            LoadGame(ref data);
            return true;
        }

        result = SaveController.LoadFromDiskOld(slot, out data);
        if (result)
        {
            LoadGame(ref data);
            return true;
        }

        if (File.Exists(SaveController.GetPathOldData(slot)))
        {
            DoOnMainThread.AddAction(() =>
            {
                WorldEvents.BigSystemMsg(Localization.GetText("#FileLoadErrorMessage"));
            });
        }

        return false;
    }

    /// <summary>
    /// Does the same lookup as LoadGame(int) but throws the loaded data away and reports only
    /// success, so a slot can be checked without changing the scene.
    /// </summary>
    public bool LoadGameInMenu(int slot)
    {
        SaveLoad data = new SaveLoad();
        bool result = SaveController.LoadFromDisk((int)slot, out data);
        if (result)
        {
            return true;
        }
        
        result = SaveController.LoadFromDiskOld(slot, out data);
        if (result)
        {
            return true;
        }

        if (File.Exists(SaveController.GetPathOldData(slot)))
        {
            DoOnMainThread.AddAction(() =>
            {
                WorldEvents.BigSystemMsg(Localization.GetText("#FileLoadErrorMessage"));
            });
        }
        return false;
    }

    /// <summary>
    /// Order matters here. Equipment, the pet and despawned world objects are reset before
    /// MyPlayer.Load, so nothing from the previous session survives. The character, quick
    /// inventory, spawners and autosave are refreshed only after the new data is in place.
    /// </summary>
    public void LoadGame(ref SaveLoad data)
    {
        // The quality mode comes from the save itself, so loading a slot can switch the
        // low-quality flag.
        QualityManager.isLow         = data.IsPixelMod;

        MyPlayer.instance.UnEquipAll();
        MyPlayer.instance.pet.PetDieClose();

        spawnResourceController.ShowDespawed();
        spawnAnimalController.ShowDespawed();

        SceneController.instance.panelInteraction.OnGroundEnter();
        SceneController.instance.UnderwaterPanel.Hide();

        MyPlayer.instance.Load(ref data);
        // Uses the position and rotation that MyPlayer.Load has just restored.
        UserControlPerson.instance.SetPosition(MyPlayer.instance.savePosition, MyPlayer.instance.saveRotation);
                
        SceneController.instance.panelInventoryFast.Load();

        spawnResourceController.Load();
        spawnAnimalController.Load();
        autoSave.Load();

        cellLoader.UpdateCells();
        WorldEvents.PlayerTP();

        // isRiding comes from the loaded data, so remounting has to happen last, after
        // MyPlayer.Load.
        if (MyPlayer.instance.pet.isRiding)
        {
            SceneController.instance.panelInteractionTame.BtnSaddleClick();
        }
    }

    /// <summary>
    /// The player is resurrected only inside the SDK callback, so nothing happens unless the SDK
    /// calls it.
    /// </summary>
    public void BtnResurrectClick()
    {
        UnityCallSDK.Instance.Resurrect(delegate
        {
            MyPlayer.instance.Resurrect();
        });
    }

    /// <summary>
    /// On HARD difficulty the pet is killed, DropNotEqip and DeleteNotEqip run and the
    /// after-resurrect panel opens; other difficulties skip those steps. In both cases the death
    /// spot is recorded before the move to the bed.
    /// </summary>
    public void BtnMoveToBedClick()
    {
        if (MyPlayer.instance.difficult.difficult == Difficult.HARD)
        {
            MyPlayer.instance.pet.PetDie();
            SceneController.instance.panelInteractionTame.PetDie();
            MyPlayer.instance.DropNotEqip();
            MyPlayer.instance.DeleteNotEqip();
            SceneController.instance.panelInventoryFast.Load();
            SceneController.instance.panelAfterResurrect.Show();
        }
        // Read before SetPlayerOnBedPosition moves the character, so it holds the place of death.
        MyPlayer.instance.diePosition      = UserControlPerson.instance.position;

        SetPlayerOnBedPosition();

        MyPlayer.instance.Resurrect();

        SceneController.instance.panelDie.Hide();
        cellLoader.UpdateCells();
    }

    /// <summary>
    /// Dismounts first when riding, then places the character at the bed or, if there is none, at
    /// the spawn point. The water state is cleared so the new spot is not treated as in water.
    /// </summary>
    public void SetPlayerOnBedPosition()
    {   
        SceneOption.instance.panelOption.Hide();
        if (MyPlayer.instance.pet.isRiding)
        {
            SceneController.instance.panelInteractionTame.BtnUnSaddleClick();
        }

        // A bed position of Vector3.zero means no bed is set, so a bed placed exactly at the world
        // origin would also fall back to the spawn point.
        if (MyPlayer.instance.bedPosition == Vector3.zero)
        {
            UserControlPerson.instance.position = GetSpawnPoint.GetPoint();
            UserControlPerson.instance.rotation = Quaternion.Euler(GetSpawnPoint.GetRotation());
        }
        else
        {
            UserControlPerson.instance.position = MyPlayer.instance.bedPosition;
            // At the bed the character always faces rotation zero; only the spawn point supplies
            // its own rotation.
            UserControlPerson.instance.rotation = Quaternion.Euler(Vector3.zero);
        }

        SceneController.instance.panelInteraction.OnGroundEnter();
        SceneController.instance.UnderwaterPanel.Hide();

        UserControlPerson.instance.m_Character.inWater = false;
        UserControlPerson.instance.m_Character.onWater = false;
        UserControlPerson.instance.m_Character._waterLine = 0;
        WorldEvents.PlayerTP();
    }

    public void SetThirdPerson()
    {
        UserControlPerson.instance.SetAnimator(false);
    }

    /// <summary>
    /// Clears player data and resets the world, weather and tutorial. It then writes the fresh
    /// state with onCloud set and wipes the quest progress stored for SaveController.CurrentSlot.
    /// </summary>
    public void NewGame()
    {
        MyPlayer.instance.Clear();
        MyPlayer.instance.UnEquipAll();
        MyPlayer.instance.pet.PetDie();

        spawnResourceController.ShowDespawed();
        spawnAnimalController.ShowDespawed();

        MyPlayer.instance.NewGame();
        UserControlPerson.instance.SetPosition(GetSpawnPoint.GetPoint(), Quaternion.Euler(GetSpawnPoint.GetRotation()));

        SceneController.instance.panelInteraction.OnGroundEnter();
        SceneController.instance.UnderwaterPanel.Hide();
        SceneController.instance.panelInventoryFast.Load();

        spawnResourceController.Load();
        spawnAnimalController.Load();

        SceneTutorial.instance.tutorialController.ResetStep();
        UnityEngine.Object.FindObjectOfType<TOD_Weather>().Init();
        SaveGame(null, true);
        autoSave.Load();
        Survival.Obritra.AtomicActionChecker.Instance.ClearLog(SaveController.CurrentSlot);
        Survival.Obritra.SceneQuest.Instance.MenuQuest.StartMenuShakeAnimation();
        // Each list is indexed by slot, and a slot past the end of a list is skipped. For example,
        // CurrentSlot 2 with two entries clears nothing in that list.
        if (ParseObjects.instance.CurrentUserObritras.Started.Count > SaveController.CurrentSlot)
            ParseObjects.instance.CurrentUserObritras.Started[SaveController.CurrentSlot].Clear();
        if (ParseObjects.instance.CurrentUserObritras.Completed.Count > SaveController.CurrentSlot)
        ParseObjects.instance.CurrentUserObritras.Completed[SaveController.CurrentSlot].Clear();
        if (ParseObjects.instance.CurrentUserObritras.Failed.Count > SaveController.CurrentSlot)
            ParseObjects.instance.CurrentUserObritras.Failed[SaveController.CurrentSlot].Clear();
        ParseObjects.instance.obritra = null;
        // Same water reset as in SetPlayerOnBedPosition, so the new character does not start
        // flagged as in or on water.
        UserControlPerson.instance.m_Character.inWater = false;
        UserControlPerson.instance.m_Character.onWater = false;
        UserControlPerson.instance.m_Character._waterLine = 0;
        cellLoader.UpdateCells();
        WorldEvents.PlayerTP();
    }
    
    /// <summary>
    /// Coroutine that renders the screenshot camera into a texture after the frame ends and passes
    /// it to callback. A call made while another one is running ends at once and never calls
    /// callback. The texture handed over is destroyed right after callback returns, so callback
    /// must copy anything it needs to keep.
    /// </summary>
    public IEnumerator TakeScreanShot(Action<Texture2D> callback, int resize = 2)
    {
        if (isSaveScreanShot)
        {
            yield break;
        }
        isSaveScreanShot = true;
        
        // We should only read the screen buffer after rendering is complete
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        RenderTexture rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);

        Camera cam = SceneIsland.instance.CameraScreenShot;
        cam.gameObject.SetActive(true);
        cam.targetTexture = rt;
        cam.Render();
        cam.Render();
        RenderTexture.active = rt;
        // Create a new Texture2D and read the RenderTexture image into it
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, true);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
        // Apply uploads the pixels and builds the mip chain, because the texture was created with
        // mipmaps; the downscale below reads from that chain.
        tex.Apply();

        cam.gameObject.SetActive(false);
        cam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);

        // A resize of 1 skips scaling and hands over the full-size texture.
        if (resize == 1)
        {
            isSaveScreanShot = false;

            callback(tex);
            Destroy(tex);
            yield break;
        }

        // resize is used as the mip level, and each size is divided by resize squared. For
        // example, resize 2 reads mip level 2, and 1920x1080 divided by 4 gives 480x270, which is
        // the size of that level.
        int scamHeight = tex.height / (resize * resize);
        Texture2D scamImage = new Texture2D(tex.width / (resize * resize), scamHeight, TextureFormat.RGB24, false);

        scamImage.SetPixels(tex.GetPixels(resize));
        scamImage.Apply();

        isSaveScreanShot = false;

        callback(scamImage);

        Destroy(scamImage);
        Destroy(tex);
    }

    /// <summary>
    /// True while a screenshot coroutine runs; it is reset before callback is invoked.
    /// </summary>
    private bool isSaveScreanShot = false;
    private Action AfterSave;
    private AutoSave autoSave;
}



/// <summary>
/// Serializable record of one inventory item. The name and template caches are not serialized and
/// are rebuilt from itemTemplateId through ParseObjects when first read.
/// </summary>
[System.Serializable]
public class SavePlayerItems
{
    public int itemTemplateId;
    public int itemObjectId;
    public int itemCount;

    public int itemDurability;

    public bool isEquipped;

    [System.NonSerialized]
    private string _itemName = string.Empty;
    /// <summary>
    /// Returns the name set explicitly when it is non-empty; otherwise it looks up the template
    /// name by itemTemplateId on every read.
    /// </summary>
    public string itemName
    {
        get
        {
            if (_itemName != string.Empty && _itemName != null)
            {
                return this._itemName;
            }
            return ParseObjects.instance.items.GetTemplate(itemTemplateId).itemName;
        }
        set
        {
            _itemName = value;
        }
    }

    [System.NonSerialized]
    private ItemTemplate _itemInfo;
    /// <summary>
    /// The template is looked up once and cached. If the lookup returns null, it is tried again on
    /// the next read.
    /// </summary>
    public ItemTemplate itemInfo
    {
        get
        {
            if (_itemInfo == null)
            {
                _itemInfo = ParseObjects.instance.items.GetTemplate(itemTemplateId);
            }
            return _itemInfo;
        }
        set
        {
            _itemInfo = value;
        }
    }

    public SavePlayerItems()
    {

    }

    /// <summary>
    /// Copies an item with a new count. The copy gets itemObjectId 0, and its name is the source's
    /// explicit name or, failing that, its template name.
    /// </summary>
    public SavePlayerItems(SavePlayerItems item, int count)
    {
        itemTemplateId = item.itemTemplateId;
        itemName = item.itemName;
        itemObjectId = 0;
        itemCount = count;
        itemDurability = item.itemDurability;

        isEquipped = item.isEquipped;
    }

    public override string ToString()
    {
        string text = string.Empty;

        text += " itemTemplateId "  + itemTemplateId;
        text += " itemObjectId "    + itemObjectId;
        text += " itemCount "       + itemCount;
        text += " itemDurability "  + itemDurability;
        text += " isEquipped "      + isEquipped.ToString();

        return text;
    }
}



[System.Serializable]
public class SavePlayerPet
{
    public int id = 1007;    
    
    public PlayerPetType type  = PlayerPetType.GUARD;

    public NPCColorEnum color;

    public SerializableVector3 position;

    public float HP;

    public bool isRiding;

    public SavePlayerPet()
    {

    }

    public SavePlayerPet(PlayerPet pet)
    {
        id        = pet.id;
        HP        = pet.HP;
        type      = pet.type;
        position  = pet.position;
        isRiding  = pet.isRiding;
        color     = pet.color;
    }

    /// <summary>
    /// Rebuilds a runtime pet. Rotation is not stored and comes back as identity, and an id of 0
    /// gives a null template instead of a lookup.
    /// </summary>
    public PlayerPet GetPet()
    {
        return new PlayerPet
               {
                  id = id,
                  HP = HP,
                  type = type,
                  position = position,
                  isRiding = isRiding,
                  color = color,
                  rotation = Quaternion.identity,
                  template = id == 0 ? null : ParseObjects.instance.npcs.GetTemplateById(id)
               };
    }
}

[System.Serializable]
public class SavePlayerPetCollection
{
    public Dictionary<string, TamePetsInfo> pets = new Dictionary<string, TamePetsInfo>();

    public SavePlayerPetCollection()
    {
    }

    /// <summary>
    /// Takes the collection's dictionary itself, not a copy, so changes made through either object
    /// show in both; GetCollection shares it the same way.
    /// </summary>
    public SavePlayerPetCollection(PlayerPetCollection collection)
    {
        pets = collection.pets;
    }

    public PlayerPetCollection GetCollection()
    {
        return new PlayerPetCollection
        {
            pets = pets
        };
    }
}

[System.Serializable]
public class SavePlayerStatistic
{
    public long time;
    public int daysCount;
    public int Deads;
    public int Kills;
    public int Builds;
    public int CraftItem;
    public float GetDamage;
    public int ShootCount;

    public Dictionary<int, int> KillsDict    = new Dictionary<int, int>();
    public Dictionary<string, int> CreateDict = new Dictionary<string, int>();
    public Dictionary<int, int> ResourcesDict = new Dictionary<int, int>();

    public SavePlayerStatistic()
    {
    }

    /// <summary>
    /// The three dictionaries are shared with the source statistic, not copied, and GetStatistic
    /// shares them the same way.
    /// </summary>
    public SavePlayerStatistic(PlayerStatistic statistic)
    {
        time = statistic.time;
        daysCount = statistic.daysCount;
        Deads = statistic.Deads;
        Kills = statistic.Kills;
        Builds = statistic.Builds;
        CraftItem = statistic.CraftItem;
        GetDamage = statistic.GetDamage;
        ShootCount = statistic.ShootCount;
        KillsDict = statistic.KillsDict;
        CreateDict = statistic.CreateDict;
        ResourcesDict = statistic.ResourcesDict;
    }

    public PlayerStatistic GetStatistic()
    {
        return new PlayerStatistic
        {
            time = time,
            daysCount = daysCount,
            Deads = Deads,
            Kills = Kills,
            Builds = Builds,
            CraftItem = CraftItem,
            GetDamage = GetDamage,
            ShootCount = ShootCount,
            KillsDict = KillsDict,
            CreateDict = CreateDict,
            ResourcesDict = ResourcesDict,
        };
    }
}

[System.Serializable]
public class SavePlayerStats
{
    /// <summary>
    /// Null after the parameterless constructor until it is assigned; Get passes it on as it is.
    /// </summary>
    public Dictionary<StatEnum, float> playerStats;

    public SavePlayerStats()
    {
        
    }

    public SavePlayerStats(PlayerStats stats)
    {
        playerStats = stats.playerStats;
    }

    public PlayerStats Get()
    {
        return new PlayerStats()
        {
            playerStats = this.playerStats
        };
    }
}
