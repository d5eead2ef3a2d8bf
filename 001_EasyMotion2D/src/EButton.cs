using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations;
using UnityEngine.Audio;
using UnityEngine.Bindings;
using UnityEngine.Experimental.Director;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Profiling;
using UnityEngine.Scripting;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
/// <summary>
/// Only invalid takes an implicit 0. All other buttons have fixed numbers in no particular order,
/// so new members need an explicit value that no other button uses.
/// </summary>
public enum EButton
{
    invalid,
    Ok = 617,
    Cancel = 618,
    Yes = 619,
    No = 620,
    Later = 621,
    Back = 615,
    BackEx = 1191,
    Brag = 626,
    Guard = 1295,
    Arena = 1296,
    Dealer = 1297,
    Cave = 1312,
    Bartender = 712,
    Tower = 659,
    Village = 1298,
    Add_shrooms = 730,
    Ok_Green = 803,
    GoMining = 641,
    GoGuarding = 668,
    EatShroom = 837,
    ReNew = 861,
    Merchant = 1294,
    Use_Potion = 921,
    Dig_more = 961,
    More_Help = 1001,
    Skip = 830,
    INFBOARD = 1233,
    Attack = 616,
    Send_Message = 1189,
    Send = 1073,
    Exit = 1190,
    Upgrade = 780,
    Details = 789,
    Download = 1200,
    Upgrade_1 = 1241,
    Upgrade_2 = 1242,
    Treasury = 654,
    Save = 1260,
    Create_Guild = 1278,
    Add_friend = 1343,
    Accept = 1338,
    Reject = 1339,
    Be_friends = 1346,
    Forgot = 1445,
    Repeat = 1448,
    Rate = 1465,
    Dismiss = 1466,
    ReSend = 1474,
    Get_Predication = 1737,
    Gifts = 1762,
    DeclareWar = 1856,
    Spin = 1897,
    Tavern = 648,
    Mixing_Pot = 1930,
    ConsumeAnyway = 1940,
    Start = 1650,
    GoAgain = 1953,
    WhereI = 1026,
    FightDragon = 1993,
    Profile = 1041,
    Agree = 2095,
    SeeResults = 2118,
    Buy = 1625,
    Invite = 1732,
    WithTango = 2202,
    WithoutTango = 2203,
    InstallTango = 2207,
    Ban = 2213,
    Statistics = 1693,
    TryAgain = 2302
}
