/*
 * Turns gameplay events into sound playback. Each static method picks one of the MySound fields
 * set on the single PlayerSound in the scene and calls play, playRandom or playArray on it.
 * Several methods choose the clip from player state read at call time, such as whether
 * UserControlPerson.instance.m_Character is on or in water and which item MyPlayer.instance.items
 * reports in the main or right arm. Two of them add a 1-in-4 roll from UnityEngine.Random. No
 * state is kept besides the cached instance.
 */
using UnityEngine;

public class PlayerSound : MonoBehaviour
{
    /// <summary>
    /// Filled on the first access of instance. While no PlayerSound exists in the scene it stays
    /// null, and each access searches the scene again.
    /// </summary>
    private static PlayerSound _instance;

    public MySound sndCraft;

    public MySound sndDropItem;
    public MySound sndTakeItem;
    public MySound sndDeleteItem;

    public MySound sndBreakitem;
    public MySound sndBuyItem;
    public MySound sndEatItem;

    public MySound sndPlayerDeath;
    public MySound sndHorseback;
    public MySound sndFoot;

    public MySound sndSetBuilding;

    public MySound sndEatingDino;
    public MySound sndSwitchPlayerPetType;

    public MySound sndGetDamage;

    public MySound sndUnderwaterDamage;

    public MySound sndSwimUp;
    public MySound sndSwimDown;
    public MySound sndSwimStart;
    public MySound sndSwimStop;

    [Header("Resources")]
    public MySound sndResourcesTake;

    public MySound sndAttackTree;
    public MySound sndAttackOtherToTree;
    public MySound sndAttackStone;
    public MySound sndAttackOtherToStone;

    [Header("Attack start")]
    public MySound sndAttacksStart;

    public MySound sndAttacksHand;
    public MySound sndAttacksSpear;
    public MySound sndAttacksSword;
    public MySound sndAttacksBow;
    public MySound sndAttacksInWater;

    [Header("Attack animal")]
    public MySound sndAttacksAnimalWeapon;
    public MySound sndAttacksAnimalHand;

    [Header("Equip Item")]
    public MySound sndEquipItemArmor;
    public MySound sndEquipItemArrow;
    public MySound sndEquipItemAxe;
    public MySound sndEquipItemSpear;
    public MySound sndEquipItemSword;
    public MySound sndEquipItemTorch;

    /// <summary>
    /// Lazily looks up the scene's PlayerSound with FindObjectOfType. If none exists it returns
    /// null, and every static method below then throws a NullReferenceException when it reads a
    /// field.
    /// </summary>
    public static PlayerSound instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerSound>();
            }
            return _instance;
        }
    }

    public static void DropItems()
    {
        instance.sndDropItem.play();
    }

    public static void DeleteItems()
    {
        instance.sndDeleteItem.play();
    }

    public static void TakeItem()
    {
        instance.sndTakeItem.play();
    }

    public static void EquipItem(WeaponType weaponType)
    {
        // The water check comes first, so in or on water every type plays sndAttacksInWater
        // instead of an equip sound.
        if (UserControlPerson.instance.m_Character.onWater ||
            UserControlPerson.instance.m_Character.inWater)
        {
            instance.sndAttacksInWater.playRandom();
            return;
        }
        // The checks run in order and each one returns, so exactly one sound plays per call; any
        // type not matched below falls through to sndEquipItemArmor.
        if (weaponType == WeaponType.Axe || weaponType == WeaponType.Pick)
        {
            instance.sndEquipItemAxe.playRandom();
            return;
        }

        if (weaponType == WeaponType.Lancе || weaponType == WeaponType.Сlub)
        {
            instance.sndEquipItemSpear.playRandom();
            return;
        }
        if (weaponType == WeaponType.Sword)
        {
            instance.sndEquipItemSword.playRandom();
            return;
        }

        if (weaponType == WeaponType.Special)
        {
            instance.sndEquipItemTorch.playRandom();
            return;
        }

        if (weaponType == WeaponType.Ammunition)
        {
            instance.sndEquipItemArrow.playRandom();
            return;
        }
        instance.sndEquipItemArmor.playRandom();
    }

    public static void Breakitem()
    {
        instance.sndBreakitem.play();
    }

    public static void BuyItem()
    {
        instance.sndBuyItem.play();
    }

    public static void EatItem()
    {
        instance.sndEatItem.play();
    }

    public static void CraftItem()
    {
        instance.sndCraft.playRandom();
    }

    public static void PlayerDeath()
    {
        instance.sndPlayerDeath.play();
    }

    public static void PlayerAttackStart()
    {
        instance.sndAttacksStart.playRandom();
    }

    public static void SetBuilding()
    {
        instance.sndSetBuilding.play();
    }

    public static void GetDamage()
    {
        // Range(1, 5) with int arguments returns 1 to 4, so the damage sound plays on about one
        // hit in four and the other three are silent.
        if (UnityEngine.Random.Range(1, 5) == 1)
        {
            // The water test sits inside the roll, so the underwater damage sound is just as rare.
            if (UserControlPerson.instance.m_Character.onWater ||
                UserControlPerson.instance.m_Character.inWater)
            {
                instance.sndUnderwaterDamage.playRandom();
                return;
            }

            instance.sndGetDamage.playRandom();
        }
    }

    public static void PlayerResourcesTake()
    {
        instance.sndResourcesTake.play();
    }

    public static void PlayerResourcesAction(WeaponType weaponType)
    {
        // Read from the right arm slot before the type check. It is null when that slot is empty,
        // which picks the "other" sound.
        PlayerItemsTemplate plIt = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.RightArm);
        // An Axe action plays sndAttackTree only when the right arm actually holds an axe; bare
        // hands or another tool play sndAttackOtherToTree. Pick works the same way below, and any
        // other weaponType plays nothing.
        if (weaponType == WeaponType.Axe)
        {
            if (plIt != null && plIt.itemInfo.type == WeaponType.Axe)
            {
                instance.sndAttackTree.playRandom();
                return;
            }
            instance.sndAttackOtherToTree.playRandom();
            return;
        }

        if (weaponType == WeaponType.Pick)
        {
            if (plIt != null && plIt.itemInfo.type == WeaponType.Pick)
            {
                instance.sndAttackStone.playRandom();
                return;
            }
            instance.sndAttackOtherToStone.playRandom();
            return;
        }
    }

    public static void PlayerAttack()
    {
        // In water neither a swing sound nor the start sound plays, only sndAttacksInWater.
        if (UserControlPerson.instance.m_Character.onWater ||
            UserControlPerson.instance.m_Character.inWater)
        {
            instance.sndAttacksInWater.playRandom();
            return;
        }

        // The 1-in-4 start sound plays in addition to the swing sound chosen below, not instead of
        // it.
        if (UnityEngine.Random.Range(1, 5) == 1)
        {
            PlayerAttackStart();
        }

        // Uses GetItemInMainArm, unlike PlayerResourcesAction, which reads the right arm slot;
        // null means bare hands.
        PlayerItemsTemplate plIt = MyPlayer.instance.items.GetItemInMainArm();
        if (plIt == null)
        {
            instance.sndAttacksHand.playRandom();
            return;
        }

        if (plIt.itemInfo.type == WeaponType.Lancе)
        {
            instance.sndAttacksSpear.playRandom();
            return;
        }

        // Axe, Pick, Sword and Сlub share the sword swing sound. Types matching none of the
        // branches return without a swing sound, and bow shots go through PlayerAttackBow instead.
        if (plIt.itemInfo.type == WeaponType.Axe ||
        plIt.itemInfo.type == WeaponType.Pick ||
        plIt.itemInfo.type == WeaponType.Sword ||
        plIt.itemInfo.type == WeaponType.Сlub)
        {
            instance.sndAttacksSword.playRandom();
            return;
        }
    }

    public static void PlayerAttackBow()
    {
        instance.sndAttacksBow.playRandom();
    }

    public static void PlayerAttackAnimal()
    {
        // Only whether the main arm is empty matters here; every held item type plays the same
        // weapon sound.
        if (MyPlayer.instance.items.GetItemInMainArm() == null) {
            instance.sndAttacksAnimalHand.playRandom();
            return;
        }
        instance.sndAttacksAnimalWeapon.playRandom();
    }

    public static void SetRide(bool value)
    {
        // true plays sndHorseback and false plays sndFoot.
        if (value)
        {
            instance.sndHorseback.play();
            return;
        }
        instance.sndFoot.play();
    }

    public static void EatingDino()
    {
        instance.sndEatingDino.play();
    }

    public static void SwitchPlayerPetType(PlayerPetType type)
    {
        // Passes the PlayerPetType's underlying int value to playArray, so renumbering or
        // reordering that enum changes the argument each pet type sends.
        instance.sndSwitchPlayerPetType.playArray((int) type);
    }
}
