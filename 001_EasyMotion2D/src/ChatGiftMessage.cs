/*
 * Unity component that only holds from/to ids and names plus label and texture references, with no
 * logic of its own.
 */
using UnityEngine;

public class ChatGiftMessage : MonoBehaviour
{
	public int idFrom;
	public int idTo;
	public string nameFrom = string.Empty;
	public string nameTo =  string.Empty;
	public UILabel dateLabel;
	public UILabel textLabel;
	public UITexture giftTexture;
}
