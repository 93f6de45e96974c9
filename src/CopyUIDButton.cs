/*
 * Copies the current user's ID to the native clipboard when the assigned button is clicked.
 */
using Opencoding.Console;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using UnityEngine.UI;

public class CopyUIDButton : MonoBehaviour
{
    private ServiceReference<UserDataService> userDataService;

    [SerializeField]
    private Button button;

    private void Awake()
    {
        // The button must be assigned in the inspector before Awake runs.
        button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        NativeMethods.CopyTextToClipboard(userDataService.Reference.UserData.UserID);
    }
}
