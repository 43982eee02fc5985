/*
 * Holds one validated charge line; DateDebut and DateFin default to DateTime.MinValue and
 * MaxValue, which the import reads as a missing date.
 */
using System;

namespace Quatevia.ENCC.Aramis.Service
{
	/// <summary>
	/// Fichier1
	/// </summary>
    public class Fichier1
    {
        public int Id = 0;
        public string IdentSejour = "";
        public int Typedepense = 0;
        public DateTime DateDebut = DateTime.MinValue;
        public DateTime DateFin = DateTime.MaxValue;
        public int NatureDate = 0;
        public decimal Montant = 0;
        public string NumSequentiel = "";

        
    }
}
