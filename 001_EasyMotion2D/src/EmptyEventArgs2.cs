using UnityEngine;
using System;

/// <summary>
/// Передать расширенные данные игроку.
/// </summary>
class EmptyEventArgs2 : EventArgs
{
}
