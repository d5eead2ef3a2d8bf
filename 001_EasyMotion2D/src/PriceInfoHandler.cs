/*
 * Writes four price strings into inspector-linked labels, doing nothing if any label is unassigned
 * or the component was destroyed. The first is padded to five characters before "+", so "12" shows
 * as "12   +", and the fourth gets " [i:bucks]" appended.
 */
using UnityEngine;

    public class PriceInfoHandler : MonoBehaviour
    {
        [SerializeField]
        private UILabel m_Count1;
        [SerializeField]
        private UILabel m_Count2;
        [SerializeField]
        private UILabel m_Count3;
        [SerializeField]
        private UILabel m_Count4;

        internal void Init(string count1, string count2, string count3, string count4)
        {
            if (this == null || m_Count1 == null || m_Count2 == null || m_Count3 == null || m_Count4 == null)
                return;

            m_Count1.text = count1.ToString().PadRight(5, ' ') + "+";
            m_Count2.text = count2;
            m_Count3.text = count3;
            m_Count4.text = count4 + " [i:bucks]";
        }
    }
