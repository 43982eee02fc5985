using System;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Fields are public and start at defaults: strings empty rather than null, Date equal to
    /// DateTime.MinValue.
    /// </summary>
    public class Fichier4
    {
        public int Id = 0;
        //CODE DEPENSE - Type de la depense (30 : Spécialités pharmaceutiques en sus,  31 : Autres consommables médicaux)
        public int Typedepense = 0;
        //Montant facture
        public decimal Montant = 0;
        //Identifiant du séjour
        public string IdentSejour = "";
        //Date de la facture
        public DateTime Date = new DateTime();
        //Nature de la date
        public int NatureDate = 0;
        //Nb jour
        public int NbJour = 0;
        public string NumSequentiel="";
        public string NumSequence = "";
    }
}
