/*
 * Maps each value of the App enum to the store page of that app, using a static switch over
 * private string constants. The class holds no state and is never instantiated for this lookup.
 * Callers pass the enum value and get back a link ready for opening.
 */
using UnityEngine;
using Torvotor.TorvotorGUI;

namespace Torvotor.Percussion.Utils
{
    public class MoreApps
    {

        public enum App
        {
            /// <summary>
            /// The member names are matched one by one in AppToString, so a new member here also
            /// needs a case there.
            /// </summary>
            DINO, LION, ELECTRICT_GUITAR, CLASSIC_GUITAR, ELECTRONIC_DRUMS
        }

        private const string DINO_LINK = "https://play.google.com/store/apps/details?id=pl.torvotor.dinothebeast";
        private const string LION_LINK = "https://play.google.com/store/apps/details?id=pl.torvotor.lion";
        private const string ELECTRIC_GUITAR_LINK = "https://play.google.com/store/apps/details?id=pl.torvotor.electricguitar";
        private const string CLASSIC_GUITAR_LINK = "https://play.google.com/store/apps/details?id=pl.torvotor.classicguitar";
        private const string ELECTRONIC_DRUMS_LINK = "https://play.google.com/store/apps/details?id=pl.torvotor.electronicdrums";

        /// <summary>
        /// Each of the five named members returns its own constant. A value outside them, such as
        /// an integer cast to App, finds no case and reaches the final return.
        /// </summary>
        public static string AppToString(App app)
        {
            switch (app)
            {
                case App.DINO:
                    return DINO_LINK;
                case App.LION:
                    return LION_LINK;
                case App.ELECTRICT_GUITAR:
                    return ELECTRIC_GUITAR_LINK;
                case App.CLASSIC_GUITAR:
                    return CLASSIC_GUITAR_LINK;
                case App.ELECTRONIC_DRUMS:
                    return ELECTRONIC_DRUMS_LINK;
            }

            // Callers get an empty string rather than null for an unmapped value.
            return string.Empty;
        }


    }
}
