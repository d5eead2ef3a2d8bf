


/// <summary>
/// Forwards a rating value to DragonMapHandler.RatingChanged when one is set.
/// </summary>
class DragonMapAction : Action
{
    public DragonMapAction(int val)
    {
        if (DragonMapHandler.RatingChanged != null)
            DragonMapHandler.RatingChanged(val);
    }
}
