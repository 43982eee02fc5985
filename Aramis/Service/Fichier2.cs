using System;
using Quatevia.ENCC.Aramis.DOMAINE;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Description résumée de Fichier2 : Les journées d'utilisation d'un matériel médical ou d'un équipement à pression négative.
    /// </summary>
    public class Fichier2
    {
        #region Members
        
        public int Id;
        public string IdentSejour = "";
        /// <summary>
        /// Unset bounds default to the widest DateTime range, so a new instance spans every
        /// representable date.
        /// </summary>
        public DateTime DateDebut = DateTime.MinValue;
        public DateTime DateFin = DateTime.MaxValue;
        public int Typedepense;
        public int NatureDate;
        public decimal Montant;
        public string NumSequentiel = "";

        #endregion Members
    }

    
}
