using System.Collections.Generic;
using System.Data;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Description des champs d'une ligne : zones à longueur fixe d'un fichier PMSI ou paramètres d'une requête.
    /// </summary>
    public interface IFormat
    {
        List<ChampFormat> ChampFormat { get; }
    }

    public class Format : IFormat
    {
        private readonly List<ChampFormat> _champs = new List<ChampFormat>();

        public List<ChampFormat> ChampFormat
        {
            get { return _champs; }
        }
    }

    /// <summary>
    /// Un champ : nom du paramètre @Nom, position et longueur dans la ligne (0 pour un paramètre), type et valeur.
    /// </summary>
    public class ChampFormat
    {
        public ChampFormat(string nom, int position, int longueur, DbType type)
            : this(nom, position, longueur, type, null, null)
        {
        }

        public ChampFormat(string nom, int position, int longueur, DbType type, object valeur)
            : this(nom, position, longueur, type, valeur, null)
        {
        }

        /// <param name="valeurDefaut">Valeur prise quand la valeur est absente.</param>
        public ChampFormat(string nom, int position, int longueur, DbType type, object valeur, object valeurDefaut)
        {
            Nom = nom;
            Position = position;
            Longueur = longueur;
            Type = type;
            Valeur = valeur ?? valeurDefaut;
        }

        public string Nom { get; set; }
        public int Position { get; set; }
        public int Longueur { get; set; }
        public DbType Type { get; set; }
        public object Valeur { get; set; }
    }

    /// <summary>
    /// Rapport joint au résultat d'un contrôle.
    /// </summary>
    public class Rapport
    {
        public string NumRapport { get; set; }
        public string Description { get; set; }
        public DataTable DonneesRapport { get; set; }
    }

    /// <summary>
    /// Messages du domaine.
    /// </summary>
    public class Message
    {
        public const string ERREUR_INSERTION_TABLE = "Erreur lors de l'insertion dans la table : {0}";
    }
}
