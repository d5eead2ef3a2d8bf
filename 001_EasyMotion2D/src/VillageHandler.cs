/*
 * A scene handler whose Start override and Update do nothing.
 */
using UnityEngine;

public class VillageHandler : SceneHandler
{
    protected override void Start()
    {
    }

    private void Update()
    {
    }
}
