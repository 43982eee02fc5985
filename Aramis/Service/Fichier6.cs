/*
 * Holds one row of the follow-up file: a stay identifier, passage date, SA code, amount excluding
 * travel allowances, passage count and sequence numbers.
 */
using System;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Fichier suivi6 en occasionnel
    /// </summary>
    public class Fichier6
    {
        public int Id;
        public string IdentSejour = "";
        public DateTime Date = new DateTime();
        public string CodeSA = "";
        public decimal MontantHorsIndemn = new decimal();
        public int NbrePassages = 0;
        public string NumSequentiel = "";
        public string NumSequence = "";
    }
}
