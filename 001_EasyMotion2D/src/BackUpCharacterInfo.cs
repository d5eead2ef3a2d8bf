/// <summary>
/// Plain record of a character's name, race, gender and body index.
/// </summary>
public class BackUpCharacterInfo
{
	public BackUpCharacterInfo()
	{}
	
	public string 		UserName;
	public ERace 		UserRace;
	public EGender 		UserGender;
	public int			UserBodyIndex;
}
