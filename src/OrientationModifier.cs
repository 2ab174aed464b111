/*
 * Moves, rescales, rotates, re-pivots or shows and hides UI objects to suit the current screen
 * orientation. Each entry pairs a target object with one action and the values that action uses.
 * The component picks the landscape or portrait list from GUIManager.isLandscape and applies the
 * entries in order. It reapplies them on enable, when GUIManager raises its global dimension
 * event, and through Unity's OnRectTransformDimensionsChange message.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class OrientationSettings
{
	public GameObject Object;
	public OrientationModifierType actionType;
	public Vector2 moveTo;
	public Vector3 Scale;
	public Vector2 Pivot;
	public float zRotationAngle;

}

public class OrientationModifier : MonoBehaviour
{

	public OrientationSettings[] landscapeSettings;
	public OrientationSettings[] portraitSettings;

	void OnEnable()
	{
		// Subscribing and then calling the handler at once makes the layout match the current
		// orientation immediately and follow later changes; OnDisable removes the handler so a
		// disabled object is not rearranged.
		GUIManager.OnDimentionChangeGlobal += OnRectTransformDimensionsChange;
		OnRectTransformDimensionsChange();
	}
	void OnDisable()
	{
		GUIManager.OnDimentionChangeGlobal -= OnRectTransformDimensionsChange;
	}

    void OnRectTransformDimensionsChange()
    {
        OrientationSettings[] settings = (GUIManager.isLandscape) ? landscapeSettings : portraitSettings;
        foreach (OrientationSettings setting in settings)
        {
            switch (setting.actionType)
            {
                case OrientationModifierType.On:
                    // The activeSelf checks skip redundant SetActive calls.
                    if (!setting.Object.gameObject.activeSelf)
                    {
                        setting.Object.gameObject.SetActive(true);
                    }
                    break;
                case OrientationModifierType.Off:
                    if (setting.Object.gameObject.activeSelf)
                    {
                        setting.Object.gameObject.SetActive(false);
                    }
                    break;
                case OrientationModifierType.MoveAndScale:
                    // moveTo is a Vector2, so this assignment also sets local z to 0.
                    setting.Object.transform.localPosition = setting.moveTo;
                    setting.Object.transform.localScale = setting.Scale;
                    break;
                case OrientationModifierType.Move:
                    setting.Object.transform.localPosition = setting.moveTo;
                    break;
                case OrientationModifierType.Resize:
                    setting.Object.transform.localScale = setting.Scale;
                    break;
                case OrientationModifierType.MovePivot:
                    // Needs a RectTransform on the target; GetComponent returns null otherwise.
                    setting.Object.GetComponent<RectTransform>().pivot = setting.Pivot;
                    break;
                case OrientationModifierType.Rotation:
                    // Sets only the z angle; any x or y local rotation is reset to zero.
                    setting.Object.transform.localRotation = Quaternion.Euler(0f, 0f, setting.zRotationAngle);
                    break;
                default:
                    Debug.LogError("Unknown action");
                    break;
            }
        }
    }
}
