/*
 * Starts the application in one of two ways: on request it writes the installation signature file,
 * and otherwise it checks that file against a freshly computed value, sets the shared HAD context
 * and year, and runs the main form.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.COMMON;
using System.Text;

namespace Quatevia.ENCC.Aramis
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Both calls must come before any form is created, because
            // SetCompatibleTextRenderingDefault throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            StreamReader srSigne = null;
            try
            {
                // Exactly one argument is accepted and case is ignored, so "CalcSign" also writes
                // the signature and exits without opening the main window.
                if (args.Length == 1 && args[0].ToLower() == "calcsign")
                {
                    // Overwrites aramis.sig in the application folder with the value
                    // CalcCtlVersion returns for an empty argument.
                    StreamWriter src = new StreamWriter(Quatevia.ENCC.AramisBase.SERVICE.Etat.CheminApplication + "aramis.sig", false, Encoding.Default);
                    src.WriteLine(new frmAramis().CalcCtlVersion(""));
                    src.Close();
                    return;
                }
                
                // The signature check is skipped under a debugger. Otherwise a missing aramis.sig
                // makes the reader throw, and the general handler below shows that error as a
                // closing message.
                if (! Debugger.IsAttached)
                {
                    srSigne = new StreamReader(Quatevia.ENCC.AramisBase.SERVICE.Etat.CheminApplication + "aramis.sig", Encoding.Default);
                    string s = srSigne.ReadLine();

                    // Only the first line of the file is compared.
                    if (s != new frmAramis().CalcCtlVersion(""))
                    {
                        MessageEnc.MessageError("Problème d'installation", 
                            "Le logiciel a détecté que les fichiers installés ne sont pas correctement mis à jour.\n\nNous vous préconisons de désinstaller la version actuelle et de refaire son installation en vous assurant d'avoir les droits nécessaires pour effectuer l'installation sur votre poste.\n\nRappel, il est préconisé d'installer le logiciel en local et non en réseau.");
                        return;
                    }

                    if (srSigne != null)
                    {
                        srSigne.Close();
                    }
                }
                
                // The shared state is set before the main form is built, so the form starts with
                // the HAD field and year 2016.
                Quatevia.ENCC.AramisBase.SERVICE.Etat.ChampPMSI = champPMSI.HAD;
                
                Quatevia.ENCC.AramisBase.SERVICE.Etat.ANNEE_EN_COURS = 2016;
                if (!Quatevia.ENCC.AramisBase.SERVICE.Etat.ConflitUtilisateur)
                {
                    try
                    {
                        
                        System.Windows.Forms.Application.Run(new frmAramis(Properties.Resources.Menu));
                    }
                    catch (Exception)
                    {
                        // l'erreur est affichée à la fermeture de l'application, ci-dessous
                        throw;
                    }
                }
            }
            catch (ObjectDisposedException)
            {

            }
            catch (Exception e)
            {
                // An ObjectDisposedException ends the program silently. Any other error, including
                // one rethrown from the main form, is reported by its message.
                MessageEnc.MessageInfo("Fermeture de l'application", e.Message);
            }
        }
    }
}
