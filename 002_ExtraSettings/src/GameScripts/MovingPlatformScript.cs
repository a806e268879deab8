/*
 * Carries the local player along with a moving platform. Trigger enter and exit track whether the
 * local player's collider is inside this object's trigger. Each Update measures how far the
 * platform moved since the previous frame and, while the player is on it, moves the player's
 * character controller by that amount.
 */
using Player;
using UnityEngine;

namespace ExtraSettings.GameScripts;

public class MovingPlatformScript : MonoBehaviour
{
    public PlayerAgent m_Player;
    public CharacterController m_characterController;
    /// <summary>
    /// Resolved again on each read: the Rigidbody on the parent's child named Collider.
    /// </summary>
    public Rigidbody m_Rigidbody => gameObject.transform.parent.FindChild("Collider").gameObject.GetComponent<Rigidbody>();
    public Vector3 PrevPos;
    public Vector3 NewPos;
    public Vector3 ObjVelocity;
    public bool IsPlayerOnPlatform;

    public void Start()
    {
        // Both start at the current position, so the first frame's step is zero.
        PrevPos = transform.position;
        NewPos = transform.position;
    }

    public void OnTriggerEnter(Collider other)
    {
        // Only the local player's own collider counts: the platform moves no one else.
        if ((other.gameObject.layer == LayerManager.LAYER_PLAYER_MOVER || other.gameObject.layer == LayerManager.LAYER_PLAYER_SYNCED || (LayerManager.MASK_AGENT & 1 << other.gameObject.layer) != 0) && other.GetComponentInParent<PlayerAgent>() == PlayerManager.GetLocalPlayerAgent())
        {
            IsPlayerOnPlatform = true;
            m_Player = PlayerManager.GetLocalPlayerAgent();
            m_characterController = m_Player.gameObject.GetComponent<PlayerCharacterController>().m_characterController;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if ((other.gameObject.layer == LayerManager.LAYER_PLAYER_MOVER || other.gameObject.layer == LayerManager.LAYER_PLAYER_SYNCED || (LayerManager.MASK_AGENT & 1 << other.gameObject.layer) != 0) && other.GetComponentInParent<PlayerAgent>() == PlayerManager.GetLocalPlayerAgent())
        {
            IsPlayerOnPlatform = false;
        }
    }

    public void Update()
    {
        NewPos = transform.position;
        // Move takes a displacement, so the player gets the platform's own step this frame.
        ObjVelocity = NewPos - PrevPos;
        PrevPos = NewPos;

        if (IsPlayerOnPlatform)
        {
            m_characterController.Move(ObjVelocity);
        }
    }
}
