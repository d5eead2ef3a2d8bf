/*
 * Holds the data passed along with a move of an item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//передаваемые данные для перемещения
class ItemRequest
{
	/// <summary>
	/// Both dictionaries start empty, so entries can be added without a null check.
	/// </summary>
	internal Dictionary<string, object> RawProperties = new Dictionary<string, object>();
	internal Dictionary<string, object> ExtraParams = new Dictionary<string, object>();
    internal EItemState State;
    internal Item item;
    internal EventHandler Callback;
    internal ItemHandler OwnerHandler;
    internal Boolean IsSelected;
}
