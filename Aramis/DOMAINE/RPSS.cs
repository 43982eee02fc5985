using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    /// <summary>
    /// Class metier RPSS
    /// </summary>
    public class RPSS
    {
        #region Private Members
        /// <summary>
        /// Id du rpss
        /// </summary>
        private int _id;
        /// <summary>
        /// Finess de l'etablissemnt
        /// </summary>
        private string _finess;
        /// <summary>
        /// Numero du séjour HAD
        /// </summary>
        private string _numsejourHAD;
        /// <summary>
        /// Mode de sortie
        /// </summary>
        private string _modeSortie;
        /// <summary>
        /// Numero sequentielle
        /// </summary>
        private string _numSequentiel;
        /// <summary>
        /// Numero sequence
        /// </summary>
        private string _numSequence;
        /// <summary>
        /// Date d'entree séjour
        /// </summary>
        private DateTime _dateentreeSej = new DateTime();
        /// <summary>
        /// Date de sortie séjour
        /// </summary>
        private DateTime _datesortieSej = new DateTime();
        /// <summary>
        /// Date d'entrée séquence
        /// </summary>
        private DateTime _dateentreeSeq = new DateTime();
        /// <summary>
        /// Date de sortie séquence
        /// </summary>
        private DateTime _datesortieSeq = new DateTime();
        #endregion 

        #region Public Members
        /// <summary>
        /// The constructor leaves every field at its default: Id is 0, strings are null and dates
        /// are DateTime.MinValue.
        /// </summary>
        public RPSS()
        { }
	    /// <summary>
        /// Get/Set sur Id 
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

	    /// <summary>
        /// Get/Set sur le finess 
        /// </summary>
        public string Finess
        {
            // Starts as null, not empty, until assigned.
            get { return _finess; }
            set { _finess = value; }
        }
	    /// <summary>
        /// Get/Set sur le numero du sejour
        /// </summary>
        public string NumsejourHAD
        {
            get { return _numsejourHAD; }
            set { _numsejourHAD = value; }
        }
	    /// <summary>
        /// Get/Set sur la date d'entrée séjour
        /// </summary>
        public DateTime DateEntreeSejour
        {
            // An unset date reads as DateTime.MinValue (new DateTime()), never null, so callers
            // must test for that value to tell a missing date from a real one.
            get { return _dateentreeSej; }
            set { _dateentreeSej = value; }
        }

	    /// <summary>
        /// Get/Set sur la date de sortie du séjour
        /// </summary>
        public DateTime DateSortieSejour
        {
            // Stored as given, with no ordering against DateEntreeSejour, so a sortie earlier than
            // the entree is kept as is.
            get { return _datesortieSej; }
            set { _datesortieSej = value; }
        }
	    /// <summary>
        /// Get/Set sur le mode de sortie
        /// </summary>
        public string ModeSortie
        {
            get { return _modeSortie; }
            set { _modeSortie = value; }
        }
	    /// <summary>
        /// Get/Set sur le numero sequentiel
        /// </summary>
        public string NumSequentielSejour
        {
            // Held as text, so no numeric parsing or range check is applied.
            get { return _numSequentiel; }
            set { _numSequentiel = value; }
        }
	    /// <summary>
        /// Get/Set sur le numéro de la sequence
        /// </summary>
        public string NumSequence
        {
            get { return _numSequence; }
            set { _numSequence = value; }
        }
        /// <summary>
        /// Get/Set sur la date d'entrée de sequence
        /// </summary>
        public DateTime DateEntreeSequence
        {
            // The sequence dates follow the same rules: MinValue until set, and nothing ties them
            // to DateSortieSequence or to the stay dates.
            get { return _dateentreeSeq; }
            set { _dateentreeSeq = value; }
        }

        /// <summary>
        /// Get/Set sur la date de sortie de la sequence
        /// </summary>
        public DateTime DateSortieSequence
        {
            get { return _datesortieSeq; }
            set { _datesortieSeq = value; }
        }
        #endregion 
    }
}
