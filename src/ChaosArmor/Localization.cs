/*
 * Holds a public, nullable three-level nesting of string-keyed dictionaries that end in string
 * values.
 */
using System.Collections.Generic;

namespace ChaosArmor
{
   
    class Localization
    {
        public Dictionary<string, Dictionary<string, Dictionary<string, string>>>? Localizations;
    }
}
