/*
 * Reads the "fade_message" table from the packet data. If that table has a non-empty image, the
 * code loads a GUIFadeMessage object and fills it with the image and the localized message text.
 * Then it calls e with the whole table as sender.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class FadeMessageAction : Action
{
    internal FadeMessageAction(Dictionary<string, object> _table, EventHandler e)
    {
        // The cast throws if the key is missing or its value is not a dictionary.
        Dictionary<string, object> fadeMessage = (Dictionary<string, object>)_table["fade_message"];
        string image = JsonUtils.Parse<string>(fadeMessage, "image", string.Empty);
        if (image != string.Empty)
        {
            // A missing message id falls back to 0 before it is looked up in Locale.
            int messageId = JsonUtils.Parse<int>(fadeMessage, "message", 0);
            GameObject gameObject = World.LoadGuiObjectWithSnap("GUIFadeMessage", PanelNames.bmz(), true, false);
            // These early returns also skip the callback to e.
            if (gameObject == null)
            {
                return;
            }
            GUIFadeMessageHandler component = gameObject.GetComponent<GUIFadeMessageHandler>();
            if (component == null)
            {
                return;
            }
            component.Init(image, Locale.GetText(messageId));
        }
        if (e != null)
        {
            e(_table, null);
        }
    }
}
