/*
 * Places the panel once in Start: at a tenth of Settings.OrthographicHeight above the origin when
 * ads are disabled, otherwise at the origin, keeping its z.
 */
using UnityEngine;

public class InfoPanelGUIManager : MonoBehaviour
{
    void Start()
    {
        // Positions the panel depending on whether ads are disabled
        if (GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.DisableAds))
        {
            transform.position = new Vector3(0, Settings.OrthographicHeight * 0.1f, transform.position.z);
        }
        else
        {
            transform.position = new Vector3(0, 0, transform.position.z);
        }
    }
}
