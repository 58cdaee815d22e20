using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the chaos bar's image with how messy the room is.
/// </summary>
public class ChaosBarComponent : MonoBehaviour
{
    [SerializeField]
    private Image fillImage;

    void Start()
    {

    }

    void Update()
    {
        if (RoomObjectManager.Instance)
        {
            fillImage.fillAmount = RoomObjectManager.Instance.ChaosBarFillAlpha;
        }
    }
}
