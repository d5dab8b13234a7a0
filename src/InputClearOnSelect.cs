/*
 * When the object is selected, clears both the input's text and its label's text.
 */
using UnityEngine;

public class InputClearOnSelect : MonoBehaviour
{
    public void OnSelect(bool isSelected)
    {
        if (isSelected)
        {
            GetComponent<UIInput>().text = string.Empty;
            GetComponent<UIInput>().label.text = string.Empty;
        }
    }
}
