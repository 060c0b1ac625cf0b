/*
 * Stores an identifier paired with an integer time value, and finds the time value for a chosen
 * identifier by scanning an array of such pairs.
 */
using System;

namespace TordeRen
{
    public class PollChannels_ReadInvervalSettings
    {
        private string m_Identifier;
        private int m_TimeValue;

        public string Identifier
        {
            get { return m_Identifier; }
        }

        public int TimeValue
        {
            get { return m_TimeValue; }
        }
    
        public PollChannels_ReadInvervalSettings(string Identifier, int TimeValue)
        {
            m_Identifier = Identifier;
            m_TimeValue = TimeValue;
        }

        public static int GetTimeValue(PollChannels_ReadInvervalSettings[] AvailSettings, string CurSetting)
        {
            for (int i = 0; i < AvailSettings.Length; i++)
            {
                // String.Compare here is case-sensitive, so "Fast" does not match "fast"; with
                // duplicate identifiers the first in array order wins.
                if (String.Compare(AvailSettings[i].Identifier, CurSetting) == 0)
                {
                    return AvailSettings[i].TimeValue;
                }
            }
            // An empty array or an identifier with no match both yield 0.
            return 0;
        }
    }
}
