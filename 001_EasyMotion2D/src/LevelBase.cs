/// <summary>
/// LevelBase holds a protected level field that none of the three empty subclasses below set or
/// read.
/// </summary>
class LevelBase
{
    protected int level;

    public LevelBase()
    {
    }
}

class LevelBaseFirst : LevelBase
{
    public LevelBaseFirst()
    {
    }
}

class LevelBaseSecond : LevelBase
{
    public LevelBaseSecond()
    {
    }
}

class LevelBaseThird : LevelBase
{
    public LevelBaseThird()
    {
    }
}
