/*
 * Runs the player's bow shot in two animation-driven steps. ShootStart checks the equipped weapon
 * and quiver, shows the held arrow and takes a projectile from the pool. ShootEvent then launches
 * that projectile and spends one arrow from the inventory. It also records the spend as an action
 * and re-equips a same-named stack when the last arrow goes. The isShoot flag links the two calls:
 * ShootEvent does nothing unless a ShootStart succeeded first.
 */
using Survival.Obritra;
using UnityEngine;

public class ShootController : MonoBehaviour
{
    private static ShootController _instance;
    /// <summary>
    /// Lazily found on first access and cached afterwards, so the scene needs exactly one active
    /// instance for consistent results.
    /// </summary>
    public static ShootController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ShootController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Picks the held-arrow model whose object name equals the equipped quiver item's name; it
    /// returns null when none matches.
    /// </summary>
    private Transform arrowPlayer
    {
        get
        {
            var allArrows = arrowsT;
            var arrowItem = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
            foreach (var arrow in allArrows)
            {
                if (arrow.name.CompareTo(arrowItem.itemInfo.itemName) == 0)
                {
                    return arrow;
                }
            }
            return null;
        }
    }

    private Transform arrowPoint
    {
        get
        {
            return arrowPointT;
        }
    }

    public Transform arrowPointF;
    public Transform arrowPointT;

    public Transform[] arrowsF;
    public Transform[] arrowsT;

    private GameObject bulletObj;
    private Bullet bulletCmp;

    public bool isShoot = false;

    /// <summary>
    /// Attacks without a shooting weapon are always allowed. With one equipped, the player needs a
    /// quiver item and more than zero of that template in the inventory.
    /// </summary>
    public bool CanAttack()
    {
        if (!MyPlayer.instance.items.ShootingWeaponIsEqiped())
        {
            return true;
        }
        var arrowInfo = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
        if (arrowInfo == null)
        {
            return false;
        }
        return MyPlayer.instance.items.GetItemCountByTemplateId(arrowInfo.itemInfo.itemId) > 0;
    }

    public void ShootStart()
    {
        if (isShoot) return;//Function is called twice, because the script is on animator and on a child
        if (!MyPlayer.instance.items.ShootingWeaponIsEqiped())
        {
            return;
        }
        PlayerItemsTemplate arrow = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
        if (arrow == null)
        {
            return;
        }
        // Set before the pool lookup so a failure path can clear it. A successful start stays
        // flagged until ShootEvent consumes it.
        isShoot = true;
        arrowPlayer.gameObject.SetActive(true);
        // The pool key is the arrow's item name, so a projectile prefab must be registered under
        // that same name.
        bulletObj = PullObjects.Get(arrow.itemInfo.itemName);
        if (bulletObj == null)
        {
            isShoot = false;
            return;
        }
        bulletCmp = bulletObj.GetComponent<Bullet>();
        if (bulletCmp == null)
        {
            isShoot = false;
            return;
        }
    }
    public void ShootEvent()
    {
        if (!isShoot) return;
        PlayerSound.PlayerAttackBow();
        MyPlayer.instance.statistic.AddShoot();
        var arrow = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
        // The name is kept before DeleteItem so the re-equip lookup below still has it after the
        // stack changes.
        string arrowName = arrow.itemInfo.itemName;
        isShoot = false;

        arrowPlayer.gameObject.SetActive(false);

        // The projectile starts from arrowPointT, the point returned by arrowPoint.
        bulletCmp.StartMove(arrowPoint, arrowName);

        MyPlayer.instance.UpdateDurabilityShoot();
        MyPlayer.instance.DeleteItem(arrow.itemInfo.itemName, 1);

        AtomicActionChecker.AddAction(new AtomicSpend()
        {
            Position = new Coordinate()
            {
                X = SceneIsland.instance.player.position.x,
                Z = SceneIsland.instance.player.position.z
            },
            Time = MyNetworkTime.Instance.GetTimeUTC(),

            What = new ActionEntityWhatItem()
            {
                Name = arrow.itemInfo.itemName,
                Subtype = arrow.itemInfo.type,
                Amount = 1
            }
        });

        // When the equipped stack showed one arrow, the code searches for another item with that
        // name and equips it, if one is found.
        if (arrow.itemCount == 1)
        {
            arrow = MyPlayer.instance.items.GetItemWithName(arrowName);
            if (arrow != null)
            {
                MyPlayer.instance.EquipItem(arrow, true);
            }
        }

    }
}
