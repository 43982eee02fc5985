/*
 * Holds one record as public mutable fields with no logic; string fields start empty and Date
 * starts at DateTime.MinValue, so an unset date can be told apart from a parsed one.
 */
using System;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Description résumée de Fichier3 : Détail des médicaments coûteux
    /// </summary>
    public class Fichier3
    {
        public int Id;
        public string IdentSejour = "";
        public DateTime Date = DateTime.MinValue;
        public string CodeUCD = "";
        public int Typedepense;
        public int NatureDate;
        public decimal Montant;
        public int NbJour;
        public string NumSequentiel = "";
        public string NumSequence = "";
        public Fichier3()
        {
        }
    }

}
