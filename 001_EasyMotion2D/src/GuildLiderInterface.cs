/*
 * Each time it is enabled, hides this object when OnlyForLider disagrees with whether the player
 * leads the current guild: leader-only parts vanish for members, and the other parts vanish for
 * the leader.
 */
using UnityEngine;

class GuildLiderInterface : MonoBehaviour
{
    [SerializeField]
    public bool OnlyForLider = false;

    void OnEnable()
    {	
        if(OnlyForLider && !World.CurrentGuild.IAmLeader)
		{
            TransformTools.SetActiveRecursively(this.gameObject, false);
		}
        
        if(!OnlyForLider && World.CurrentGuild.IAmLeader)
		{
            TransformTools.SetActiveRecursively(this.gameObject, false);
		}
    }
}
