/// <summary>
/// Plain data holder for one fight's results: public integer amounts plus two defence flags.
/// </summary>
public class FightResult
{
    public int gold;
    public int shrooms;
    public int minions;
    public int money4;
    public int exp;
    public int wall_defence;
    public bool opponent_defence;
    public bool user_defence;
    public int karma;

    public FightResult() : base()
    {
    }
}
