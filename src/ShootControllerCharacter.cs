/*
 * Receives animator events on the character model and passes them to the equipment, shooting,
 * interaction and movement components. It also sets the animation speed when an attack or action
 * begins. This speed makes a clip finish within the action time taken from game data or player
 * stats.
 */
using UnityEngine;

public class ShootControllerCharacter : MonoBehaviour {
    public EquipmentManager equipmentManager;

    public ThirdPersonCharacter thirdPersonCharacter;

    public void OnAnimatorMove()
    {
        thirdPersonCharacter.OnAnimatorMove();
    }

    public void SwitchWeaponEvent()
    {
        equipmentManager.SwitchWeaponEvent();
    }

    public void SwitchWeaponEnd()
    {
        equipmentManager.SwitchWeaponEnd();
    }

    public void ShootStart()
    {
        ShootController.instance.ShootStart();
    }

    public void ShootEvent()
    {
        ShootController.instance.ShootEvent();
        // The attack-distance flag is cleared only after the arrow has been released.
        UserControlPerson.instance.m_Character.SetAttackDistanceFalse();
    }

    public void PlayerActionStart()
    {
        
    }

    public void PlayerActionActionEvent()
    {
        SceneController.instance.panelInteraction.ActionEvent();
        UserControlPerson.instance.m_Character.SetAttackAnimFalse();
    }

    /// <summary>
    /// CorrectionAnimationSpeed runs here so the speed is set before the clip plays.
    /// </summary>
    public void OnAttackStart()
    {
        thirdPersonCharacter.isAttack = true;
        CorrectionAnimationSpeed();
        SceneController.instance.panelInteraction.ActionStart();
    }

    public void OnAttackEnd()
    {
        thirdPersonCharacter.isAttack = false;
        UserControlPerson.instance.m_Character.ActionButtonClickFalse();
    }

    public void CorrectionAnimationSpeed()
    {
        // The enum value is used directly as the animator layer index; its order NONE=0, ATTACK=1,
        // TAKE_RESOURCE=2, SHOOT=3 matches the layers checked in GetAnimationAction.
        EnumAnimationLayer enumAnimation = GetAnimationAction();
        AnimatorClipInfo[] animatorClipInfoArray = thirdPersonCharacter.m_Animator.GetNextAnimatorClipInfo((int)enumAnimation);
        float actionTime;
        if (enumAnimation == EnumAnimationLayer.TAKE_RESOURCE)
        {
            actionTime = (float)ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED;
        }
        else if (enumAnimation == EnumAnimationLayer.SHOOT)
        {
            actionTime = MyPlayer.instance.GetShootingWeaponStat(StatEnum.ATTACK_SPEED);
        }
        else if (MyPlayer.instance.actionType == EnumInteractionAction.ANIMAL_ATTACK || MyPlayer.instance.actionType == EnumInteractionAction.RESOURCE_ATTACK_OTHER)
        {
            actionTime = MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK_SPEED);
        }
        else
        {
            actionTime = (float)ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED;
        }
        // Stat and default values are in milliseconds; for example, 1500 becomes 1.5 seconds.
        actionTime = actionTime / 1000;
        float clipTime = (animatorClipInfoArray.Length == 0) ? 1 : animatorClipInfoArray[0].clip.length;
        // Clips are only ever sped up, never slowed. For example, a 2-second clip with a 1-second
        // action time gets speed 2, while a 0.8-second clip stays at 1.
        float normalSpeed = clipTime <= actionTime ? 1 : (clipTime / actionTime);
        thirdPersonCharacter.SetStateSpeed(normalSpeed);
    }
    private EnumAnimationLayer GetAnimationAction()
    {
        EnumAnimationLayer enumAnimation;
        // Layers are tested in order 1, 2, 3 and the first match wins, so an attack on layer 1
        // hides any state queued on the other layers.
        if (thirdPersonCharacter.m_Animator.GetNextAnimatorStateInfo(1).IsName("Attack"))
        {
            enumAnimation = EnumAnimationLayer.ATTACK;
        }
        else if (thirdPersonCharacter.m_Animator.GetNextAnimatorStateInfo(2).IsName("Action"))
        {
            enumAnimation = EnumAnimationLayer.TAKE_RESOURCE;
        }
        else if (thirdPersonCharacter.m_Animator.GetNextAnimatorStateInfo(3).IsName("Attack"))
        {
            enumAnimation = EnumAnimationLayer.SHOOT;
        }
        else
        {
            enumAnimation = EnumAnimationLayer.NONE;
        }
        return enumAnimation;
    }
    private enum EnumAnimationLayer
    {
        NONE,
        ATTACK,
        TAKE_RESOURCE,
        SHOOT
    }
}
