using UnityEngine;

/// <summary>
/// Race choice on the hero creation screen: a checkbox of the race radio group under
/// radioButtonRoot, which sends its functionName (OnElf, OnHuman, OnOrc) to the screen when picked.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Checkbox Race")]
public class UICheckBoxRace : UICheckbox
{
}
