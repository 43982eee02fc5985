/*
 * Builds the set of output files for the current establishment and year in a temporary folder and
 * returns their paths for later packaging. Everything comes from the shared static Etat state
 * (current establishment, its paths and status, year, database), so that state must be loaded
 * before the call. The public method clears the folder, copies matching PMSI files and creates
 * placeholders. It then writes one semicolon-separated file per imported data file, renders an
 * error synthesis as HTML through an XSLT, and writes a version file and a phase 6 export. The
 * private helpers create empty files and format dates as ddMMyyyy.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using System.Text;


namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Keeps no instance state beyond locals; each call deletes and rebuilds the files of the
    /// output folder, so two calls for the same establishment overwrite each other's results.
    /// </summary>
    public class FicSortieSrv
    {
        /// <summary>
        /// Base name of the intermediate XML written next to the output files; it is deleted once
        /// the HTML synthesis exists, so it never appears in the returned list.
        /// </summary>
        private const string NOMFIC_ERREUR_SYNTHESE = "ErreurSynthese";

        /// <summary>
        /// Méthode permettant de générer les fichiers de sortie
        /// </summary>
        public ArrayList GenererFichiersSortie(string signatureAppli, string signatureArchive)
        {
            // Collects full paths of produced files in creation order; a path can appear twice if
            // two PMSI sources with the same extension are copied.
            ArrayList listeResult = new ArrayList();
            // The first geographic FINESS of the establishment is the prefix used to select PMSI
            // files; the list must hold at least one entry or the call fails before anything is
            // written.
            string geoFinessCourant = Etat.EtabEnCours.ListEtabGeo[0].FinessGeo;
            // Paths are built by plain concatenation, so the establishment path and the REP_TEMP
            // and REP_PMSI settings must end with a directory separator for the file names
            // appended later to land inside these folders.
            string repertoire = Etat.EtabEnCours.CheminEtablissement + System.Configuration.ConfigurationManager.AppSettings["REP_TEMP"];
            // Every output file shares this base name, FINESS dot current year dot enchad,
            // followed by its own extension, for example FINESS.year.enchad.leg.
            string nomFichierQUATEVIA = Etat.EtabEnCours.FINESS + "." + Etat.ANNEE_EN_COURS + ".enchad";
            string repertoireFichierPASTILLE = Etat.EtabEnCours.CheminEtablissement + System.Configuration.ConfigurationManager.AppSettings["REP_PMSI"];

            string nomFichierLst = "";
            // Reused as a line buffer by every export loop; a fresh builder is created for each
            // line.
            System.Text.StringBuilder requetePart = new System.Text.StringBuilder();
            // One writer variable is shared by all blocks; each export block closes its writer in
            // a finally, and the outer finally closes whatever writer was opened last, so an
            // interrupted file is still released.
            System.IO.StreamWriter sw = null;
            try
            {
                // Préparation du répertoire et suppression des fichiers présents
                if (!System.IO.Directory.Exists(repertoire))
                {
                    // Emptying the folder leaves only files from this run; only top-level files
                    // are deleted, subfolders are left in place.
                    System.IO.Directory.CreateDirectory(repertoire);
                }
                else
                {
                    string[] resultcherche = System.IO.Directory.GetFiles(repertoire);
                    foreach (string s in resultcherche)
                        System.IO.File.Delete(s);
                }

                // Copie des fichiers PASTILLE
                if (!System.IO.Directory.Exists(repertoireFichierPASTILLE))
                    throw (new Exception("Le repertoire contenant les fichiers PMSI n'existe pas. Veuillez ré-effectuer l'import des données PMSI."));
                // Only files whose name starts with the geographic FINESS are candidates, and
                // GetFiles returns them in no guaranteed order.
                string[] listeFichierPMSI = System.IO.Directory.GetFiles(repertoireFichierPASTILLE, geoFinessCourant + "*");
                foreach (string fichier in listeFichierPMSI)
                {
                    FileInfo fi = new FileInfo(fichier);
                    // Only these six extensions are kept, compared in lower case; each copy is
                    // renamed to the common base name with the lowercased extension and overwrites
                    // an earlier copy with the same extension.
                    if (fi.Extension.ToLower() == ".ano" || fi.Extension.ToLower() == ".leg" || fi.Extension.ToLower() == ".ehpa" || fi.Extension.ToLower() == ".rapss" || fi.Extension.ToLower() == ".med" || fi.Extension.ToLower() == ".rsfa")
                    {
                        // External establishments never take the PMSI .rsfa; an empty .rsfa is
                        // written for them further down instead.
                        if (fi.Extension.ToLower() == ".rsfa" && Etat.EtabEnCours.Statut == Statut.EXTERNE)
                            continue;
                        // Built exactly like the placeholder paths below, so the later Contains
                        // checks can match by string equality.
                        string destination = repertoire + nomFichierQUATEVIA + fi.Extension.ToLower();
                        System.IO.File.Copy(fichier, destination, true);
                        listeResult.Add(destination);
                    }
                }

                // Création des fichiers vides
                nomFichierLst = repertoire + nomFichierQUATEVIA + ".leg";
                // A placeholder is created only when no PMSI copy already produced this path, so
                // .leg, .ehpa and .med always exist in the output set, empty when absent from the
                // PMSI folder.
                if (!listeResult.Contains(nomFichierLst))
                {
                    // Opening and closing the writer without writing leaves a zero-length file.
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);
                    listeResult.Add(nomFichierLst);
                    sw.Close();
                }

                nomFichierLst = repertoire + nomFichierQUATEVIA + ".ehpa";
                if (!listeResult.Contains(nomFichierLst))
                {
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);
                    listeResult.Add(nomFichierLst);
                    sw.Close();
                }

                nomFichierLst = repertoire + nomFichierQUATEVIA + ".med";
                if (!listeResult.Contains(nomFichierLst))
                {
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);
                    listeResult.Add(nomFichierLst);
                    sw.Close();
                }

                // Seant uniquement pour les externes
                if (Etat.EtabEnCours.Statut == Statut.EXTERNE)
                {
                    // For external establishments this empty file is produced unconditionally,
                    // since the copy loop skipped their .rsfa.
                    nomFichierLst = repertoire + nomFichierQUATEVIA + ".rsfa";
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);
                    listeResult.Add(nomFichierLst);
                    sw.Close();
                }

                // Récupération de la liste des fichiers importés
                FichierImportSrv fichierImportSrv = new FichierImportSrv();
                // The list is indexed by position below: entries 1 to 6, 8 and 9 drive the
                // exports, so it must contain at least ten entries or an
                // ArgumentOutOfRangeException is raised and wrapped.
                List<FichierImport> fichierImports = fichierImportSrv.RecupererFichierImporter();

                //**********************************************
                // Fichier .DATERAPPSS

                nomFichierLst = repertoire + nomFichierQUATEVIA + ".daterapss";
                sw = new System.IO.StreamWriter(nomFichierLst, false, Encoding.Default);
                // One output line per distinct row of the join of tra and rpss on NumSejourHAD;
                // the six selected columns map in order to the six fields written below.
                List<List<object>> listDateDependance = Etat.BaseEtab.Selection(@"select distinct Numsequentiel, NumSequence, DateDebSejour, DateFinSejour, DateDebSeq, DateFinSeq from tra T, rpss R where T.NumSejourHAD = R.NumSejourHAD");
                foreach (List<object> line in listDateDependance)
                {
                    requetePart = new System.Text.StringBuilder();
                    // For example sequential number 12, sequence 3 and a null stay end date give
                    // 12;3;ddMMyyyy;;ddMMyyyy;ddMMyyyy, because FormaterDate turns null or
                    // non-date values into an empty field.
                    requetePart.Append(line[0].ToString() + ";");
                    requetePart.Append(line[1].ToString() + ";");
                    requetePart.Append(FormaterDate(line[2]) + ";");
                    requetePart.Append(FormaterDate(line[3]) + ";");
                    requetePart.Append(FormaterDate(line[4]) + ";");
                    requetePart.Append(FormaterDate(line[5]));

                    sw.WriteLine(requetePart.ToString());
                }
                // Drops the references to the query rows before the next export starts.
                listDateDependance.Clear();
                listDateDependance = null;
                sw.Close();

                listeResult.Add(nomFichierLst);


                // Export du fichier CHARGES
                try
                {
                    // The file is created before the import flag is checked, so .sejmatloc is
                    // always produced and listed, empty when the matching import did not succeed.
                    nomFichierLst = repertoire + nomFichierQUATEVIA + ".sejmatloc";
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);

                    // Position 1 of the import list governs this file; positions are fixed and not
                    // looked up by Id.
                    if (fichierImports[1].ImportOK)
                    {
                        Fichier1_Srv fichierSrv = new Fichier1_Srv();
                        List<Fichier1> listeFichier1 = fichierSrv.RecupererFichierCharge1();
                        foreach (Fichier1 line in listeFichier1)
                        {
                            requetePart = new System.Text.StringBuilder();
                            requetePart.Append(line.NumSequentiel + ";");
                            requetePart.Append(line.Typedepense.ToString() + ";");
                            requetePart.Append(FormaterDate(line.DateDebut) + ";");
                            requetePart.Append(FormaterDate(line.DateFin) + ";");
                            requetePart.Append(line.NatureDate.ToString() + ";");
                            // Amounts are formatted with the current culture and any comma is
                            // replaced by a dot, so 12,5 under a French culture is written 12.5.
                            requetePart.Append(line.Montant.ToString().Replace(",", "."));

                            sw.WriteLine(requetePart.ToString());
                        }
                        listeFichier1.Clear();
                        listeFichier1 = null;

                        // Closing here and again in the finally is harmless, as a second Close on
                        // a StreamWriter does nothing more.
                        sw.Close();
                    }
                }
                finally
                {
                    if (sw != null)
                        sw.Close();
                    // Adding the path in the finally records it even if writing failed; the
                    // exception still propagates to the outer handler.
                    listeResult.Add(nomFichierLst);
                }

                // Export du fichier CHARGES2
                try
                {
                    nomFichierLst = repertoire + nomFichierQUATEVIA + ".sejmat2";
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);

                    if (fichierImports[2].ImportOK)
                    {
                        Fichier2_Srv fichierSrv = new Fichier2_Srv();
                        List<Fichier2> listeFichier2 = fichierSrv.RecupererFichierCharge2();
                        foreach (Fichier2 line in listeFichier2)
                        {
                            requetePart = new System.Text.StringBuilder();
                            requetePart.Append(line.NumSequentiel + ";");
                            requetePart.Append(line.Typedepense.ToString() + ";");
                            requetePart.Append(FormaterDate(line.DateDebut) + ";");
                            requetePart.Append(FormaterDate(line.DateFin) + ";");
                            requetePart.Append(line.NatureDate.ToString() + ";");
                            requetePart.Append(line.Montant.ToString().Replace(",", "."));

                            sw.WriteLine(requetePart.ToString());
                        }
                        listeFichier2.Clear();
                        listeFichier2 = null;
                    }
                }
                finally
                {
                    if (sw != null)
                        sw.Close();
                    listeResult.Add(nomFichierLst);
                }

                // Export du fichier CHARGES3
                try
                {
                    // In .sejcd the amount precedes the date and each line carries two extra
                    // fields, the day count and the UCD code, unlike the two charge files above.
                    nomFichierLst = repertoire + nomFichierQUATEVIA + ".sejcd";
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);
                    if (fichierImports[3].ImportOK)
                    {
                        Fichier3_Srv fichierSrv = new Fichier3_Srv();
                        List<Fichier3> listeFichier3 = fichierSrv.RecupererFichierCharge3();
                        foreach (Fichier3 line in listeFichier3)
                        {
                            requetePart = new System.Text.StringBuilder();
                            requetePart.Append(line.NumSequentiel + ";");
                            requetePart.Append(line.NumSequence + ";");
                            requetePart.Append(line.Typedepense.ToString() + ";");
                            requetePart.Append(line.Montant.ToString().Replace(",", ".") + ";");
                            requetePart.Append(FormaterDate(line.Date) + ";");
                            requetePart.Append(line.NatureDate.ToString() + ";");
                            requetePart.Append(line.NbJour.ToString() + ";");
                            requetePart.Append(line.CodeUCD.ToString());

                            sw.WriteLine(requetePart.ToString());
                        }
                        listeFichier3.Clear();
                        listeFichier3 = null;
                    }
                }
                finally
                {
                    if (sw != null)
                        sw.Close();
                    listeResult.Add(nomFichierLst);
                }

                // Export du fichier SUIVI1
                try
                {
                    nomFichierLst = repertoire + nomFichierQUATEVIA + ".sejtiers";
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);
                    // Only private establishments get rows here; for any other status the file
                    // stays empty but is still produced.
                    if (Etat.EtabEnCours.Statut == Statut.PRIVE && fichierImports[4].ImportOK)
                    {
                        Fichier4_Srv fichierSrv = new Fichier4_Srv();
                        List<Fichier4> listeFichier4 = fichierSrv.RecupererFichierCharge4();
                        foreach (Fichier4 line in listeFichier4)
                        {
                            requetePart = new System.Text.StringBuilder();
                            requetePart.Append(line.NumSequentiel + ";");
                            requetePart.Append(line.NumSequence + ";");
                            requetePart.Append(line.Typedepense.ToString() + ";");
                            requetePart.Append(line.Montant.ToString().Replace(",", ".") + ";");
                            requetePart.Append(FormaterDate(line.Date) + ";");
                            requetePart.Append(line.NatureDate.ToString() + ";");
                            requetePart.Append(line.NbJour.ToString());
                            sw.WriteLine(requetePart.ToString());
                        }
                        listeFichier4.Clear();
                        listeFichier4 = null;
                    }
                    // Here the path is recorded inside the try rather than the finally, so it is
                    // added only when the block completes without an exception.
                    listeResult.Add(nomFichierLst);
                }
                finally
                {
                    if (sw != null)
                        sw.Close();
                }

                // Export du fichier SUIVI2a
                try
                {
                    nomFichierLst = repertoire + nomFichierQUATEVIA + ".sejmin";
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);
                    if (fichierImports[5].ImportOK)
                    {
                        Fichier5_Srv fichierSrv = new Fichier5_Srv();
                        List<Fichier5> listeFichier5 = fichierSrv.RecupererFichierSuivi5();
                        foreach (Fichier5 line in listeFichier5)
                        {
                            requetePart = new System.Text.StringBuilder();
                            requetePart.Append(line.NumSequentiel + ";");
                            requetePart.Append(line.NumSequence + ";");
                            requetePart.Append(FormaterDate(line.Date) + ";");
                            requetePart.Append(line.CodeSA.ToString() + ";");
                            requetePart.Append(line.NbMinute.ToString());

                            sw.WriteLine(requetePart.ToString());
                        }
                        listeFichier5.Clear();
                        listeFichier5 = null;
                    }
                }
                finally
                {
                    if (sw != null)
                        sw.Close();
                    listeResult.Add(nomFichierLst);
                }

                // Export du fichier SUIVI2b
                try
                {
                    nomFichierLst = repertoire + nomFichierQUATEVIA + ".sejlib2";
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);
                    if (fichierImports[6].ImportOK)
                    {
                        Fichier6_Srv fichierSrv = new Fichier6_Srv();
                        List<Fichier6> listeFichier6 = fichierSrv.RecupererFichierSuivi6();
                        foreach (Fichier6 line in listeFichier6)
                        {
                            requetePart = new System.Text.StringBuilder();
                            requetePart.Append(line.NumSequentiel + ";");
                            requetePart.Append(line.NumSequence + ";");
                            requetePart.Append(FormaterDate(line.Date) + ";");
                            requetePart.Append(line.CodeSA.ToString() + ";");
                            // MontantHorsIndemn and NbrePassages close the line; only the amount
                            // gets the comma-to-dot replacement.
                            requetePart.Append(line.MontantHorsIndemn.ToString().Replace(",", ".") + ";" + line.NbrePassages.ToString());
                            sw.WriteLine(requetePart.ToString());
                        }
                        listeFichier6.Clear();
                        listeFichier6 = null;
                    }
                }
                finally
                {
                    if (sw != null)
                        sw.Close();
                    listeResult.Add(nomFichierLst);
                }

                // Export du fichier SUIVI4 - Fichier 4 bis
                try
                {
                    nomFichierLst = repertoire + nomFichierQUATEVIA + ".sejtiersbis";
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);

                    // Like .sejtiers, this file is filled only for private establishments, and it
                    // is governed by position 9 of the import list.
                    if (Etat.EtabEnCours.Statut == Statut.PRIVE && fichierImports[9].ImportOK)
                    {
                        Fichier4bis_Srv fichierSrv = new Fichier4bis_Srv();
                        List<Fichier4b> listeFichier4b = fichierSrv.RecupererFichier4b();
                        foreach (Fichier4b line in listeFichier4b)
                        {
                            requetePart = new System.Text.StringBuilder();
                            requetePart.Append(line.NumSequentiel + ";");
                            requetePart.Append(line.NumSequence + ";");
                            requetePart.Append(FormaterDate(line.Date) + ";");
                            requetePart.Append(line.CodeSA + ";");
                            // Each line of .sejtiersbis ends with a trailing semicolon after the
                            // total amount.
                            requetePart.Append(line.MontantTotal.ToString().Replace(",", ".") + ";");

                            sw.WriteLine(requetePart.ToString());
                        }
                        listeFichier4b.Clear();
                        listeFichier4b = null;
                    }
                }
                finally
                {
                    if (sw != null)
                        sw.Close();
                    listeResult.Add(nomFichierLst);
                }

                // Export du fichier Suivi5
                try
                {
                    nomFichierLst = repertoire + nomFichierQUATEVIA + ".uomt";
                    sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);
                    // The .uomt file is governed by position 8; Nb_UO is written in its default
                    // string form, without the comma replacement applied to amounts.
                    if (fichierImports[8].ImportOK)
                    {
                        Fichier8_Srv fichierSrv = new Fichier8_Srv();
                        List<Fichier8> listeFichier8 = fichierSrv.RecupererFichier8();
                        foreach (Fichier8 line in listeFichier8)
                        {
                            requetePart = new System.Text.StringBuilder();
                            requetePart.Append(line.NumSequentiel + ";");
                            requetePart.Append(line.NumSequence + ";");
                            requetePart.Append(line.CodeSAMT + ";");
                            requetePart.Append(line.Nb_UO + ";");
                            requetePart.Append(FormaterDate(line.Date));

                            sw.WriteLine(requetePart.ToString());
                        }
                        listeFichier8.Clear();
                        listeFichier8 = null;
                    }
                }
                finally
                {
                    if (sw != null)
                        sw.Close();
                    listeResult.Add(nomFichierLst);
                }

                //**********************************************
                //génération du .18err aramis
                #region Génération de la synthèse d'erreur

                //contrôle à vide pour pour générer un .xml contenant la synthèse d'erreur. Ce fichier sera ensuite
                //afficher avec la feuille de style adéquat
                nomFichierLst = repertoire + nomFichierQUATEVIA + ".18erraramis.html";
                // The synthesis is gathered in a control dataset labelled as a file with Id 0,
                // then filled with one report per imported file.
                dsControle dsControl = new dsControle();
                dsControl.FichierEnControl = new FichierImport(0, "Synthèse d'erreur");

                ControlerSrv controlerSrv = new ControlerSrv();
                ErreurSrv erreurSrv = new ErreurSrv();

                //pour chaque fichier pour le quel le fichier a été importé
                foreach (FichierImport fichierImport in fichierImports)
                {
                    // Entries with Id 0 or a failed import produce no report; for external
                    // establishments the entry with Id 4 is skipped as well.
                    if (fichierImport.Id > 0 && fichierImport.ImportOK)
                        // Ne pas exporter le fichier PASPMSI uniquement pour les externes
                        if (Etat.EtabEnCours.Statut != Statut.EXTERNE || fichierImport.Id != 4)
                        {
                            Rapport rapport = new Rapport();

                            //numero de rapport correpond à numéro de fichier
                            rapport.NumRapport = "Fichier " + fichierImport.Id.ToString();
                            rapport.Description = fichierImport.CheminFichier;

                            // Column order matches the assignment by index below: code, label,
                            // count, rate and blocking flag.
                            DataTable table = new DataTable();
                            table.Columns.Add("Code erreur");
                            table.Columns.Add("Libellé");
                            table.Columns.Add("Nombre");
                            table.Columns.Add("Taux");
                            table.Columns.Add("Bloquant");

                            //récupération de la liste des erreurs en fonction du numéro du fichier
                            List<List<object>> listeErreur = erreurSrv.RecupererListeErreurSynthese(fichierImport.Id);
                            //ajout des erreurs dans la source de données
                            foreach (List<object> erreur in listeErreur)
                            {
                                // Table.NewRow() plutôt que FieldText
                                // parceque la taille de FieldText est limité à 255 octets
                                DataRow newRow = table.NewRow();
                                //ajout des colonnes
                                newRow[0] = System.Convert.ToString(erreur[0]);
                                newRow[1] = FicEntreeBase_Srv.SupprimerLibelleErreurPerso(erreur[1].ToString());
                                newRow[2] = System.Convert.ToInt32(erreur[2]);

                                // The rate is the error count over the file's line count; 3 errors
                                // in 200 lines give 0.015, shown as 1.50 % with the culture's
                                // decimal separator. A line count of zero raises
                                // DivideByZeroException, which the outer handler wraps.
                                decimal taux = (System.Convert.ToDecimal(erreur[2]) / (decimal)fichierImport.NbLignes);
                                newRow[3] = (taux * 100).ToString("0.00") + " %";
                                // The fourth value of each error row is read as the blocking flag.
                                newRow[4] = System.Convert.ToBoolean(erreur[3]);
                                table.Rows.Add(newRow);
                            }
                            rapport.DonneesRapport = table;
                            // Passed by ref, so the service may replace the dataset as well as add
                            // the report to it.
                            controlerSrv.AjouterRapportDsControl(ref dsControl, rapport);
                        }
                }

                // The dataset goes to a temporary XML in the output folder, is transformed with
                // SyntheseErreur.xslt from the application's IHM folder into the .18erraramis.html
                // file, and the XML is then deleted so only the HTML remains.
                dsControl.WriteXml(repertoire + NOMFIC_ERREUR_SYNTHESE + ".xml");
                System.Xml.Xsl.XslCompiledTransform xslt = new System.Xml.Xsl.XslCompiledTransform();
                xslt.Load(System.IO.Path.Combine(Etat.CheminApplication, "IHM", "SyntheseErreur.xslt"));
                // The using blocks close the XML input and the HTML writer before the XML file is
                // deleted below; an open handle would make the deletion fail.
                using (StreamReader synthese = new StreamReader(repertoire + NOMFIC_ERREUR_SYNTHESE + ".xml"))
                using (StreamWriter html = new StreamWriter(nomFichierLst))
                    xslt.Transform(System.Xml.XmlReader.Create(synthese), null, html);
                if (System.IO.File.Exists(repertoire + NOMFIC_ERREUR_SYNTHESE + ".xml"))
                    System.IO.File.Delete(repertoire + NOMFIC_ERREUR_SYNTHESE + ".xml");

                listeResult.Add(nomFichierLst);
                #endregion

                //***********************************************
                // Export du fichier VERPMSI

                nomFichierLst = repertoire + nomFichierQUATEVIA + ".verpmsi";
                // The header line is fixed; the data line joins M plus the period month, the
                // application's product version, both trimmed signatures and the stay identifier
                // type.
                sw = new System.IO.StreamWriter(nomFichierLst, false, System.Text.Encoding.Default);

                //Création de l'entete. Entete obligatoire selon les instructions de l'ELA
                sw.WriteLine("periode;version;signature_logiciel;signature_archive;type_ident_sejour");
                //Création la ligne
                string ligneVERPMSI = "M" +
                                      Etat.EtabEnCours.PeriodeMois +
                                      ";" +
                                      System.Windows.Forms.Application.ProductVersion +
                                      ";" + signatureAppli.Trim() +
                                      ";" + signatureArchive.Trim() +
                                      ";";


                if (Etat.EtabEnCours.IdentSej == TypeIdentSejour.ARCHIVE)
                {
                    ligneVERPMSI += "1";
                }
                else
                {
                    ligneVERPMSI += "3";
                }
                //Ecriture de la ligne
                sw.WriteLine(ligneVERPMSI);
                //liberation du fichier
                sw.Close();
                //Ajout dans la liste des fichier à compresser
                listeResult.Add(nomFichierLst);
                // Export du fichier RESPHASE6

                string sCheminResp = null;
                // The phase 6 export is copied from the PMSI folder when present, otherwise an
                // empty file with the same name is created so the output set keeps the same
                // members.
                try
                {
                    sCheminResp = repertoireFichierPASTILLE + nomFichierQUATEVIA + ".export_phase6";
                    nomFichierLst = repertoire + nomFichierQUATEVIA + ".export_phase6";
                    if (System.IO.File.Exists(sCheminResp))
                        System.IO.File.Copy(sCheminResp, nomFichierLst, true);
                    else
                        creeFichierVide(nomFichierLst);
                    listeResult.Add(nomFichierLst);
                }

                catch (Exception ex)
                {
                    // Failures here are tagged GenererFichierEXPORTPHASE6 and then wrapped once
                    // more by the outer handler.
                    throw (new AramisException(ex, "GenererFichierEXPORTPHASE6"));
                }

            }
            catch (Exception ex)
            {
                // Any failure is wrapped with this context; files already written stay in the
                // folder and no list is returned.
                throw (new AramisException(ex, "GenererFichiersSorties"));
            }
            finally
            {
                // Releases the last writer opened, notably the .daterapss and .verpmsi writers,
                // which have no finally of their own.
                if (sw != null)
                    sw.Close();
            }

            // Paths come in creation order: PMSI copies, placeholders, .daterapss, the export
            // files, the HTML synthesis, .verpmsi and .export_phase6.
            return listeResult;
        }

        /// <summary>
        /// Creates the file or truncates an existing one to zero length.
        /// </summary>
        private void creeFichierVide(string sNomFichier)
        {
            System.IO.StreamWriter sw = new System.IO.StreamWriter(sNomFichier, false, System.Text.Encoding.Default);
            sw.Close();
        }

        /// <summary>
        /// Returns an empty string for null, for any value whose runtime type is not exactly
        /// DateTime, and for default or extreme DateTime values; other dates become day, month and
        /// four-digit year with no separators.
        /// </summary>
        private string FormaterDate(object obj)
        {
            string sReturnDate = "";

            if (obj == null)
                return "";

            if (obj.GetType() == System.Type.GetType("System.DateTime"))
            {
                // Default, MinValue and MaxValue all mean no date and give an empty field.
                if ((DateTime)obj == new DateTime() || (DateTime)obj == DateTime.MinValue || (DateTime)obj == DateTime.MaxValue)
                    sReturnDate = "";
                else
                    sReturnDate = ((DateTime)obj).ToString("ddMMyyyy");
            }
            return sReturnDate;
        }

    }
}
