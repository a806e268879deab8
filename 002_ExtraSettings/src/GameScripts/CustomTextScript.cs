/*
 * Setup clones the objective timer's title text, parents the copy under the timer with its local
 * transform values kept, and sets placeholder text.
 */
using TMPro;
using Il2CppInterop.Runtime.Attributes;
using UnityEngine;

namespace ExtraSettings.GameScripts;
public class CustomTextScript : MonoBehaviour
{
    public TextMeshPro PlaceHolderText;
    public void Setup()
    {
        PlaceHolderText = Object.Instantiate<TextMeshPro>(GuiManager.PlayerLayer.m_objectiveTimer.m_titleText);
        PlaceHolderText.transform.SetParent(GuiManager.PlayerLayer.m_objectiveTimer.transform, false);
        PlaceHolderText.SetText("This is a test");
        // Rebuilds the text mesh now instead of at the next render.
        PlaceHolderText.ForceMeshUpdate();
    }
}
