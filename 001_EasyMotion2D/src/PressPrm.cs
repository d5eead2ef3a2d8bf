/*
 * Serializable screen-jump settings stored as a "screen;locale;param" string. The string
 * constructor parses it and GetStrGUI writes it back in the same order, so "5;2;7" round-trips to
 * screen 5, locale 2, param 7.
 */
using UnityEngine;

    [System.Serializable]
    public class PressPrm
    {
        [SerializeField]
        public int LocaleID;
        [SerializeField]
        public EScreenID m_Screen; 
        [SerializeField]
        public int m_ScreenInitParam;

        public PressPrm()
        {
        }

        public PressPrm(string str)
        {
            string[] arr_0 = str.Split(';');
            // Fewer than three parts marks the screen invalid and leaves both numbers at 0; any
            // part that does not parse as an int becomes 0.
            if (arr_0 != null && arr_0.Length > 2)
            {
                {
                    int i = 0;
                    if (!int.TryParse(arr_0[0], out i))
                        i = 0;
                    m_Screen = (EScreenID)i;
                }

                if (!int.TryParse(arr_0[1], out LocaleID))
                    LocaleID = 0;
                
                if (!int.TryParse(arr_0[2], out m_ScreenInitParam))
                        m_ScreenInitParam = 0;
            }
            else
                m_Screen = EScreenID.invalid;
        }

        internal string GetStrGUI()
        {
            return ((int)m_Screen).ToString() + ";" + LocaleID.ToString() + ";" + m_ScreenInitParam.ToString();
        }
    }
