/*
 * Wires the attached Button to quit the application, then hides its own GameObject, so it stays
 * inactive until some other code activates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitButton : MonoBehaviour
{

    private Button button;

    private void Start() {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnButtonClick);
        // Deactivation happens after the listener is added, so the click handler is already in
        // place when the object is reactivated.
        gameObject.SetActive(false);
    }

    private void OnButtonClick(){
        Application.Quit();
    }

}
