/*
 * Builds, in code, the data sets that hold a file check's results: dsControle keeps a summary
 * keyed by error code, a per-line detail and three chained report tables, and dsLEG keeps the
 * anomalies of an archive's LEG file. The report tables are joined by hidden auto-numbered ids
 * through nested relations, so a report row must exist before its lines, and a line before its
 * cells. XML written from the set places cells inside lines inside reports, and the id columns are
 * left out.
 */
using System;
using System.Data;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Résultat du contrôle d'un fichier : synthèse des erreurs par code, détail par ligne et rapports.
    /// </summary>
    public class dsControle : DataSet
    {
        private readonly ERREUR_SYNTHESEDataTable _erreurSynthese = new ERREUR_SYNTHESEDataTable();

        public dsControle()
        {
            DataSetName = "dsControle";
            Tables.Add(_erreurSynthese);

            // There is no key here, so one code can appear on many lines, one row per error found.
            DataTable detail = Tables.Add("ERREUR_DETAIL");
            detail.Columns.Add("NumLigne", typeof(int));
            detail.Columns.Add("Code", typeof(string));
            detail.Columns.Add("Libelle", typeof(string));
            detail.Columns.Add("Bloquant", typeof(bool));
            detail.Columns.Add("Ligne", typeof(string));

            // Rapports : RAPPORT > LIGNE > CELLULE, imbriqués dans le XML
            DataTable rapport = Tables.Add("RAPPORT");
            // AutoIncrement numbers reports 0, 1, 2 and so on, so callers leave IdRapport unset
            // and read it back to fill the LIGNE rows.
            DataColumn idRapport = rapport.Columns.Add("IdRapport", typeof(int));
            idRapport.AutoIncrement = true;
            idRapport.ColumnMapping = MappingType.Hidden;
            rapport.Columns.Add("NumRapport", typeof(string));
            rapport.Columns.Add("Description", typeof(string));

            DataTable ligne = Tables.Add("LIGNE");
            DataColumn idLigne = ligne.Columns.Add("IdLigne", typeof(int));
            idLigne.AutoIncrement = true;
            idLigne.ColumnMapping = MappingType.Hidden;
            ligne.Columns.Add("IdRapport", typeof(int)).ColumnMapping = MappingType.Hidden;
            ligne.Columns.Add("Entete", typeof(bool));

            DataTable cellule = Tables.Add("CELLULE");
            cellule.Columns.Add("IdLigne", typeof(int)).ColumnMapping = MappingType.Hidden;
            cellule.Columns.Add("Valeur", typeof(string));

            // Each relation also adds a unique constraint on the parent id and a foreign key on
            // the child, so a line whose IdRapport matches no report is rejected while constraints
            // are enabled.
            Relations.Add("RAPPORT_LIGNE", idRapport, ligne.Columns["IdRapport"]).Nested = true;
            Relations.Add("LIGNE_CELLULE", idLigne, cellule.Columns["IdLigne"]).Nested = true;
        }

        /// <summary>Fichier contrôlé et ses compteurs.</summary>
        public FichierImport FichierEnControl { get; set; }

        public ERREUR_SYNTHESEDataTable ERREUR_SYNTHESE
        {
            get { return _erreurSynthese; }
        }

        /// <summary>
        /// Synthèse des erreurs : une ligne par code d'erreur.
        /// </summary>
        public class ERREUR_SYNTHESEDataTable : DataTable
        {
            public ERREUR_SYNTHESEDataTable() : base("ERREUR_SYNTHESE")
            {
                Columns.Add("Code", typeof(string));
                Columns.Add("Libelle", typeof(string));
                Columns.Add("Nombre", typeof(int));
                Columns.Add("Bloquant", typeof(bool));
                // With Code as the primary key, adding a second row for the same code throws, so a
                // repeated code must update the row that Rows.Find(code) returns.
                PrimaryKey = new DataColumn[] { Columns["Code"] };
            }

            public DataColumn LibelleColumn
            {
                get { return Columns["Libelle"]; }
            }
        }
    }

    /// <summary>
    /// Anomalies du fichier LEG d'une archive PMSI (table ERREUR_LEG).
    /// </summary>
    public class dsLEG : DataSet
    {
        public dsLEG()
        {
            DataSetName = "dsLEG";
            DataTable erreurs = Tables.Add("ERREUR_LEG");
            erreurs.Columns.Add("NumSejour", typeof(string));
            erreurs.Columns.Add("Code", typeof(string));
            erreurs.Columns.Add("Libelle", typeof(string));
        }
    }
}
