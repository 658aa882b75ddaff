/*
 * Shows or hides its panel by setting its GameObject's active state.
 */
using UnityEngine;

public class Menu_Fon : MonoBehaviour {

	public void ShowForm()
    {
        gameObject.SetActive(true);
    }

    public void HideForm()
    {
        gameObject.SetActive(false);
    }

}
