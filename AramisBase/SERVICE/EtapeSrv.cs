/*
 * Records in the establishment's SQLite base, reached through Etat.BaseEtab, whether each
 * processing step has been visited and validated, and enforces the order of the steps.
 * RecupererEtape and MAJEtape are the only paths to the ETAPE table; each creates the table first,
 * so they can be called in any order on a fresh base. ValiderEtape,
 * DevaliderEtapeImportPMSIOUArcanh and GererMessageEtape are built on these two methods. The
 * static dictionaries give the label of each step and the steps that must be valid before it.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Etat des étapes du traitement et règles d'enchaînement : une étape n'est disponible
    /// que si les étapes qui la précèdent sont validées.
    /// </summary>
    public class EtapeSrv
    {
        /// <summary>
        /// One row per step, keyed by the numeric value of EnumEtape; the Visitee and Valide flags
        /// are stored as 0 or 1.
        /// </summary>
        private const string CREATION_TABLE_ETAPE = "CREATE TABLE IF NOT EXISTS ETAPE (Etape INTEGER PRIMARY KEY, Visitee INTEGER, Valide INTEGER);";
        private const string SELECT_ETAPE = "SELECT Visitee, Valide FROM ETAPE WHERE Etape = @Etape";
        /// <summary>
        /// Because Etape is the primary key, writing a step a second time replaces its row instead
        /// of adding another.
        /// </summary>
        private const string MAJ_ETAPE = "INSERT or REPLACE INTO ETAPE (Etape, Visitee, Valide) VALUES (@Etape, @Visitee, @Valide)";

        /// <summary>Libellé de chaque étape dans les messages.</summary>
        private static readonly Dictionary<EnumEtape, string> Libelles = new Dictionary<EnumEtape, string>
        {
            { EnumEtape.ARCANH, "Import du paramétrage ARCAnH" },
            { EnumEtape.ImportPMSI, "Import des données PMSI" },
            { EnumEtape.IdentificationSejour, "Identifiant séjour utilisé dans les fichiers complémentaires" },
            { EnumEtape._4HAD_UO, "Suivi des charges au domicile du patient et consommation d'UO" },
            { EnumEtape.SuiviIntervenant, "Suivi des intervenants au domicile du patient" },
            { EnumEtape.FIC_LOGIST7, "Logistique dédiée au patient" },
            { EnumEtape.IMPORT_FICHIERS_ENTREES, "Import des fichiers complémentaires" },
            { EnumEtape.TransmissionBase, "Transmission vers la plateforme" }
        };

        /// <summary>Etapes à valider avant chaque étape.</summary>
        private static readonly Dictionary<EnumEtape, EnumEtape[]> _prerequis = new Dictionary<EnumEtape, EnumEtape[]>
        {
            { EnumEtape.ImportPMSI, new[] { EnumEtape.ARCANH } },
            { EnumEtape.IdentificationSejour, new[] { EnumEtape.ARCANH, EnumEtape.ImportPMSI } },
            { EnumEtape._4HAD_UO, new[] { EnumEtape.ARCANH, EnumEtape.ImportPMSI, EnumEtape.IdentificationSejour } },
            { EnumEtape.SuiviIntervenant, new[] { EnumEtape.ARCANH, EnumEtape.ImportPMSI, EnumEtape.IdentificationSejour } },
            { EnumEtape.FIC_LOGIST7, new[] { EnumEtape.ARCANH, EnumEtape.ImportPMSI, EnumEtape.IdentificationSejour } },
            { EnumEtape.IMPORT_FICHIERS_ENTREES, new[] { EnumEtape.ARCANH, EnumEtape.ImportPMSI, EnumEtape.IdentificationSejour } },
            { EnumEtape.TransmissionBase, new[] { EnumEtape.ARCANH, EnumEtape.ImportPMSI, EnumEtape.IdentificationSejour } }
        };

        /// <summary>Etapes qui dépendent de l'ARCAnH, puis de l'import PMSI.</summary>
        private static readonly EnumEtape[] _etapesSuivantes = new[]
        {
            EnumEtape.ImportPMSI, EnumEtape.IdentificationSejour, EnumEtape._4HAD_UO, EnumEtape.SuiviIntervenant,
            EnumEtape.FIC_LOGIST7, EnumEtape.IMPORT_FICHIERS_ENTREES, EnumEtape.TransmissionBase
        };

        public void CreationTableEtape()
        {
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLE_ETAPE);
        }

        public Etape RecupererEtape(EnumEtape etape)
        {
            // Without this call, reading before any write would query a table that does not exist
            // yet.
            CreationTableEtape();
            Format format = new Format();
            format.ChampFormat.Add(new ChampFormat("Etape", 0, 0, DbType.Int32, (int)etape));
            List<List<object>> resultat = Etat.BaseEtab.Selection(SELECT_ETAPE, format);
            // A step with no row has never been recorded and counts as neither visited nor valid.
            if (resultat.Count == 0)
            {
                return new Etape(etape, false, false);
            }
            // Columns come in SELECT_ETAPE order, Visitee then Valide; any stored value other than
            // 1 reads as false.
            return new Etape(etape, System.Convert.ToInt32(resultat[0][0]) == 1, System.Convert.ToInt32(resultat[0][1]) == 1);
        }

        public void MAJEtape(Etape etape)
        {
            CreationTableEtape();
            Format format = new Format();
            format.ChampFormat.Add(new ChampFormat("Etape", 0, 0, DbType.Int32, (int)etape.NumEtape));
            format.ChampFormat.Add(new ChampFormat("Visitee", 0, 0, DbType.Int32, etape.Visitee ? 1 : 0));
            format.ChampFormat.Add(new ChampFormat("Valide", 0, 0, DbType.Int32, etape.Valide ? 1 : 0));
            Etat.BaseEtab.ExecuterRequete(MAJ_ETAPE, format);
        }

        public void ValiderEtape(EnumEtape etape)
        {
            MAJEtape(new Etape(etape, true, true));
        }

        /// <summary>
        /// Dévalide l'import ARCAnH ou l'import PMSI, et toutes les étapes qui en dépendent.
        /// </summary>
        public void DevaliderEtapeImportPMSIOUArcanh(EnumEtape etape)
        {
            // The step itself is marked visited, even if it had no row before, but no longer
            // valid.
            MAJEtape(new Etape(etape, true, false));
            foreach (EnumEtape suivante in _etapesSuivantes)
            {
                // Compares the enum values, so which steps are invalidated depends on the
                // declaration order of EnumEtape, not on the order of _etapesSuivantes.
                if (suivante > etape)
                {
                    // Reads the current row so that only Valide changes and the Visitee flag is
                    // kept.
                    Etape etat = RecupererEtape(suivante);
                    MAJEtape(new Etape(suivante, etat.Visitee, false));
                }
            }
        }

        /// <summary>
        /// Libellés des étapes qui doivent être réalisées avant l'étape, une par ligne ; vide si elle est disponible.
        /// </summary>
        public string GererMessageEtape(EnumEtape etape)
        {
            StringBuilder manquantes = new StringBuilder();
            EnumEtape[] prerequis;
            // A step with no entry, such as ARCANH, has no prerequisite and gets an empty message.
            if (_prerequis.TryGetValue(etape, out prerequis))
            {
                foreach (EnumEtape requise in prerequis)
                {
                    if (!RecupererEtape(requise).Valide)
                    {
                        // Example: for IdentificationSejour with ARCANH valid and ImportPMSI not
                        // valid, the result is "- Import des données PMSI\n".
                        manquantes.Append("- " + Libelles[requise] + "\n");
                    }
                }
            }
            return manquantes.ToString();
        }
    }
}
