/*
 * Initialize hides the object unless the given type matches its serialized player type.
 */
using Pelsara.Mirage.Configs.Players;
using UnityEngine;

public class ActivateOnPlayerType : MonoBehaviour
{
    [SerializeField] private PlayerType playerType;

    public void Initialize(PlayerType type)
    {
        gameObject.SetActive(playerType == type);
    }
}
