/*
 * Tracks ten input files, identified 0 to 9 by their position in the title table, and the outcome
 * of each file's last import in FICHIER_IMPORT. Reading starts from a new list of the ten files
 * and overlays any stored rows by Id; saving upserts one row per Id. It also works out which files
 * still need importing: file 3 always, files 5 and 6 when some SA has the matching follow-up mode,
 * and any other file that has a path but whose import failed. File 0 and successfully imported
 * files are never listed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Fichiers d'entrée 0 à 9 (9 : fichier 4 bis) et résultat de leur dernier import.
    /// </summary>
    public class FichierImportSrv
    {
        /// <summary>
        /// Id is the file's index, and INSERT or REPLACE on it keeps one row per file.
        /// </summary>
        private const string CREATION_TABLE = "CREATE TABLE IF NOT EXISTS FICHIER_IMPORT (Id INTEGER PRIMARY KEY, CheminFichier varchar(255), " +
                                              "ImportOK INTEGER, NbLignes INTEGER, NbErreurB INTEGER, NbErreurNB INTEGER);";
        private const string SELECT_FICHIERS = "SELECT Id, CheminFichier, ImportOK, NbLignes, NbErreurB, NbErreurNB FROM FICHIER_IMPORT";
        private const string MAJ_FICHIER = "INSERT or REPLACE INTO FICHIER_IMPORT (Id, CheminFichier, ImportOK, NbLignes, NbErreurB, NbErreurNB) " +
                                           "VALUES (@Id, @CheminFichier, @ImportOK, @NbLignes, @NbErreurB, @NbErreurNB)";
        /// <summary>Fichier des charges 3 : obligatoire pour tous les établissements.</summary>
        private const int ID_FICHIER_OBLIGATOIRE = 3;

        /// <summary>
        /// The array index is the file Id, so order matters: index 9 is file 4 bis.
        /// </summary>
        private static readonly string[] _titres = new string[]
        {
            "Fichier 0 : correspondance numéro de séjour PMSI / numéro administratif",
            "Fichier 1 : location de matériel médical",
            "Fichier 2 : achat de matériel médical",
            "Fichier 3 : médicaments, consommables et sous-traitance",
            "Fichier 4 : charges en compte de tiers",
            "Fichier 5 : suivi des intervenants salariés (minutes)",
            "Fichier 6 : suivi des intervenants libéraux (montants et passages)",
            "Fichier 7 : logistique dédiée au patient",
            "Fichier 8 : consommation d'UO des SA médico-techniques",
            "Fichier 4 bis : intervenants rémunérés en compte de tiers (montant par SA)"
        };

        /// <summary>Les fichiers avant tout import, indexés par identifiant.</summary>
        public List<FichierImport> ListeFichierImportInitial()
        {
            List<FichierImport> liste = new List<FichierImport>();
            // One entry per title, so liste[id] is file id.
            for (int id = 0; id < _titres.Length; id++)
            {
                liste.Add(new FichierImport(id, string.Empty) { TitreFichier = _titres[id] });
            }
            return liste;
        }

        /// <summary>Tous les fichiers avec leur dernier import, indexés par identifiant.</summary>
        public List<FichierImport> RecupererFichierImporter()
        {
            List<FichierImport> liste = ListeFichierImportInitial();
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLE);
            foreach (List<object> ligne in Etat.BaseEtab.Selection(SELECT_FICHIERS))
            {
                // The stored Id is used directly as a list index, so an Id outside 0 to 9 would
                // throw ArgumentOutOfRangeException.
                FichierImport fichier = liste[Convert.ToInt32(ligne[0])];
                fichier.CheminFichier = Convert.ToString(ligne[1]);
                // 1 means success; any other stored number reads as false.
                fichier.ImportOK = Convert.ToInt32(ligne[2]) == 1;
                fichier.NbLignes = Convert.ToInt32(ligne[3]);
                fichier.NbErreurB = Convert.ToInt32(ligne[4]);
                fichier.NbErreurNB = Convert.ToInt32(ligne[5]);
            }
            return liste;
        }

        public FichierImport RecupererFichierImportParId(int id)
        {
            // Each call reloads every row from the database, and an id outside 0 to 9 throws.
            return RecupererFichierImporter()[id];
        }

        public void EnregistrerFichierImporter(int id, string chemin, bool importOK, int nbLignes, int nbErreurB, int nbErreurNB)
        {
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLE);
            Format format = new Format();
            format.ChampFormat.Add(new ChampFormat("Id", 0, 0, DbType.Int32, id));
            // A null path is stored as an empty string. Read back, it counts as no file chosen in
            // RecupererListeFichierAImporter.
            format.ChampFormat.Add(new ChampFormat("CheminFichier", 0, 0, DbType.String, chemin ?? string.Empty));
            format.ChampFormat.Add(new ChampFormat("ImportOK", 0, 0, DbType.Int32, importOK ? 1 : 0));
            format.ChampFormat.Add(new ChampFormat("NbLignes", 0, 0, DbType.Int32, nbLignes));
            format.ChampFormat.Add(new ChampFormat("NbErreurB", 0, 0, DbType.Int32, nbErreurB));
            format.ChampFormat.Add(new ChampFormat("NbErreurNB", 0, 0, DbType.Int32, nbErreurNB));
            Etat.BaseEtab.ExecuterRequete(MAJ_FICHIER, format);
        }

        /// <summary>
        /// Vrai quand aucun fichier complémentaire importé n'a d'erreur bloquante et que les fichiers obligatoires sont importés.
        /// </summary>
        public bool VerifImportToutOk()
        {
            // True when the list is empty; for example, files 3, 5 and 6 imported successfully and
            // no other file with a path left failing.
            return RecupererListeFichierAImporter().Count == 0;
        }

        /// <summary>Fichiers complémentaires obligatoires non importés, ou importés avec des erreurs bloquantes.</summary>
        public List<FichierImport> RecupererListeFichierAImporter()
        {
            List<FichierImport> aImporter = new List<FichierImport>();
            // Both flags are computed once before the loop, and each one reads all the SA.
            bool fic5Obligatoire = Fic5_HAD_Obligatoire();
            bool fic6Obligatoire = Fic6_HAD_Obligatoire();
            foreach (FichierImport fichier in RecupererFichierImporter())
            {
                // File 0 is never listed, nor is any file whose import succeeded, even a required
                // one.
                if (fichier.Id == 0 || fichier.ImportOK)
                {
                    continue;
                }
                // For example, file 5 never imported, with an empty path and some SA marked
                // SUIVI_MINUTES, is required and listed; with no such SA it is skipped.
                bool obligatoire = fichier.Id == ID_FICHIER_OBLIGATOIRE
                                   || (fichier.Id == 5 && fic5Obligatoire)
                                   || (fichier.Id == 6 && fic6Obligatoire);
                // A file that is not required but has a path and failed, such as file 7, is still
                // listed because it was chosen and must be imported again.
                if (obligatoire || !string.IsNullOrEmpty(fichier.CheminFichier))
                {
                    aImporter.Add(fichier);
                }
            }
            return aImporter;
        }

        /// <summary>Le fichier 5 est obligatoire quand ARCAnH déclare des SA suivies en minutes (salariés).</summary>
        public bool Fic5_HAD_Obligatoire()
        {
            // The comparison is exact and case-sensitive, and an empty SA list gives false.
            return new SaSrv().RecupererTouteSA().Exists(sa => sa.SuiviSejourHad == "SUIVI_MINUTES");
        }

        /// <summary>Le fichier 6 est obligatoire quand ARCAnH déclare des SA suivies en montants (libéraux).</summary>
        public bool Fic6_HAD_Obligatoire()
        {
            // Same rule with "SUIVI_MONTANTS": no matching SA means file 6 is optional.
            return new SaSrv().RecupererTouteSA().Exists(sa => sa.SuiviSejourHad == "SUIVI_MONTANTS");
        }
    }
}
