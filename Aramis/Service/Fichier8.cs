/*
 * Holds one row with a stay identifier, a unit count, a SAMT code, a date and sequence numbers.
 * Strings default to empty and Date to DateTime.MinValue.
 */
using System;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis.Service
{
    public class Fichier8
    {
        public int Id;
        public String IdentSejour = "";
        public long Nb_UO;
        public String CodeSAMT = "";
        public DateTime Date = DateTime.MinValue;
        public String NumSequentiel = "";
        public String NumSequence = "";
    }
}
