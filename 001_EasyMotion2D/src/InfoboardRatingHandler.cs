using UnityEngine;

/// <summary>
/// One leaderboard row; Unity serializes its public label fields and id.
/// </summary>
public class InfoboardRatingHandler : MonoBehaviour {
	public UILabel positionLabel; //Первый символ в строке.
	public UILabel nameLabel; //Второй символ в строке.
	public UILabel pointsLabel; //Третий символ в строке.
	
	
	public int id;//Идентификатор строки, устанавливаемый при добавлении.
}
