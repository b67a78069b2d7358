using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof (ThirdPersonCharacter))]
public class ThirdPersonUserControl : MonoBehaviour
{
    private ThirdPersonCharacter m_Character; // A reference to the ThirdPersonCharacter on the object
    private Vector3 m_Move;
    
    private void Start()
    {      
        m_Character = GetComponent<ThirdPersonCharacter>();
    }

    //управление анимацией
    private void Update()
    {
        #region КЛАВА
        // read inputs
        if (CrossPlatformInputManager.GetButtonDown("Jump"))
        {
            JumpButtonClick();
        }
        #endregion
    }

    public void JumpButtonClick()
    {
        m_Character.Jump();        
    }

    private void FixedUpdate()
    {
        // read inputs
        float h = CrossPlatformInputManager.GetAxis("Horizontal");
        float v = CrossPlatformInputManager.GetAxis("Vertical");
        
        // calculate move direction to pass to character
        Vector2 inputAxis = new Vector2(h, v);
        // Only diagonal input above unit length is normalized, so analog values below 1 keep their
        // magnitude.
        if (inputAxis.sqrMagnitude > 1)
        {
            inputAxis.Normalize();
        }
        
        // Move is driven from FixedUpdate, so swim speed is tied to the physics rate. Holding left
        // shift walks.
        m_Character.Move(inputAxis, !Input.GetKey (KeyCode.LeftShift));// shift = медленна¬ ходьба
    }
}
