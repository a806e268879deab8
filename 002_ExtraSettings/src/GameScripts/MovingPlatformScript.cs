using Player;
using UnityEngine;

namespace ExtraSettings.GameScripts;

/// <summary>
/// Moves the local player by the platform's per-frame displacement while they stand in the trigger.
/// </summary>
public class MovingPlatformScript : MonoBehaviour
{
    public PlayerAgent m_Player;
    public CharacterController m_characterController;
    public Rigidbody m_Rigidbody => gameObject.transform.parent.FindChild("Collider").gameObject.GetComponent<Rigidbody>();
    public Vector3 PrevPos;
    public Vector3 NewPos;
    public Vector3 ObjVelocity;
    public bool IsPlayerOnPlatform;

    public void Start()
    {
        PrevPos = transform.position;
        NewPos = transform.position;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerManager.LAYER_PLAYER_MOVER || other.gameObject.layer == LayerManager.LAYER_PLAYER_SYNCED || other.gameObject.layer == LayerManager.MASK_AGENT)
        {
            IsPlayerOnPlatform = true;
            // Always takes the local player, whichever player's collider entered.
            m_Player = PlayerManager.GetLocalPlayerAgent();
            m_characterController = m_Player.gameObject.GetComponent<PlayerCharacterController>().m_characterController;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerManager.LAYER_PLAYER_MOVER || other.gameObject.layer == LayerManager.LAYER_PLAYER_SYNCED || other.gameObject.layer == LayerManager.MASK_AGENT)
        {
            IsPlayerOnPlatform = false;
        }
    }

    public void Update()
    {
        NewPos = transform.position;
        // Divided by fixedDeltaTime although it runs in Update; Move takes a displacement, so the
        // frame step is scaled by 1/fixedDeltaTime (0.1 m with 0.02 s gives 5).
        ObjVelocity = (NewPos - PrevPos) / Time.fixedDeltaTime;
        PrevPos = NewPos;

        if (IsPlayerOnPlatform)
        {
            m_characterController.Move(ObjVelocity);
        }
    }
}
