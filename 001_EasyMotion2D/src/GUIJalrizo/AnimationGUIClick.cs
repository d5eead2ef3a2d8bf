using System;
using UnityEngine;

namespace GUIJalrizo
{
    /// <summary>
    /// Click handling of an AnimationsGUI's sprite object. UIAnimationCollider forwards the presses
    /// on the animation: a press raises clickEventDown, and a release still over the animation after
    /// a press raises clickEventUp. With _HiLight the sprite shows yellow while it is held.
    /// </summary>
    public class AnimationGUIClick : MonoBehaviour
    {
        internal SpriteRenderer _spriteRenderer;
        internal EventHandler clickEventDown;
        internal EventHandler clickEventUp;
        internal bool _HiLight;

        private bool m_Pressed;
        private Color m_Color;

        private void OnAnimationPressDown(int animIndex)
        {
            if (_HiLight && _spriteRenderer != null && !m_Pressed)
            {
                m_Color = _spriteRenderer.color;
                _spriteRenderer.color = Color.yellow;
            }
            m_Pressed = true;
            if (clickEventDown != null)
            {
                clickEventDown(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// An index of 0 means the release was off the animation: the press ends without a click.
        /// </summary>
        private void OnAnimationPressUp(int animIndex)
        {
            if (_HiLight && _spriteRenderer != null && m_Pressed)
            {
                _spriteRenderer.color = m_Color;
            }
            bool clicked = m_Pressed && animIndex != 0;
            m_Pressed = false;
            if (clicked && clickEventUp != null)
            {
                clickEventUp(this, EventArgs.Empty);
            }
        }
    }
}
