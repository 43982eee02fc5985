/*
 * Imports an ArcanH file for HAD by delegating to the inherited ImportArcanH and, when it reports
 * success, saves the current establishment held in Etat; failures are rethrown wrapped in
 * AramisException.
 */
using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis.Service
{
    public class ImporterArcanhHADSrv : ImporterSrv
    {
        /// <summary>
        /// Méthode principale permetant d'importer un fichier Arcanh [HAD]
        /// </summary>
        public bool ImportArcanHHAD(string fichier)
        {
            bool retour = true;
            SaSrv saSrv = new SaSrv();
            EtablissementSrv etablissementSrv = new EtablissementSrv();
            AutreParamSrv autreParamSrv = new AutreParamSrv();

            EtapeSrv etapeSrv = new EtapeSrv();

            try
            {
                Dictionary<string, string> arcanhParam = new Dictionary<string, string>();

                // The parameter dictionary is passed by reference to the inherited import; a false
                // result skips the save.
                retour = ImportArcanH(fichier, ref arcanhParam);
                if (retour)
                {
                    // Etat.EtabEnCours is persisted only after a successful import.
                    etablissementSrv.Enregistrer(Etat.EtabEnCours);
                }
            }
            catch (Exception ex)
            {
                retour = false;
                throw new AramisException(ex, "ImporterArcanhHADSrv.ImportArcanHHAD");
            }
            return retour;
        }
    }
}
