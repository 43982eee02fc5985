using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    public class ArcanhTests : TestAramis
    {
        [Fact]
        public void ImportArcanh_EnregistreEtablissementEtSA()
        {
            string zip = Jeux.Arcanh(Fichier("arcanh.zip"), "EX_OQN");

            // This dataset puts the establishment, its geographic establishment and four SA into
            // the database.
            Assert.True(new ImporterArcanhHADSrv().ImportArcanHHAD(zip));

            Etablissement relu = new EtablissementSrv().RecupererEtabEnCours();
            Assert.Equal(Jeux.FINESS, relu.FINESS);
            Assert.Equal("HAD Exemple", relu.RaisonSociale);
            Assert.Equal(Statut.EX_OQN, relu.Statut);
            Assert.Equal("2016", relu.Annee);
            Assert.Equal(zip, relu.FichierParam);
            Assert.Equal(Jeux.FINESS_GEO, Assert.Single(relu.ListEtabGeo).FinessGeo);

            List<SA> listeSA = new SaSrv().RecupererTouteSA();
            Assert.Equal(new[] { "9221235", "93531011", "93531012", "93531021" }, listeSA.Select(sa => sa.Numero));
            SA liberal = listeSA.Single(sa => sa.Numero == "93531021");
            Assert.Equal(TypeSA.LIBERALE, liberal.Type);
            Assert.Equal("SUIVI_MONTANTS", liberal.SuiviSejourHad);
            // Only 9221235 is typed as a medico-technical SA for counting.
            Assert.Equal("9221235", Assert.Single(new SaSrv().RecupererSAParType(TypeSA.SA_COMPTAGE_MT)).Numero);
        }

        [Fact]
        public void ZipSansEtablissement_EstRefuseEtRienNestEnregistre()
        {
            string autreZip = Jeux.Zip(Fichier("autre.zip"), "lisez-moi.txt", "bonjour");
            string sansEtab = Jeux.Zip(Fichier("sans_etab.zip"), "arcanh_had.txt", "SA;93531011;Infirmiers salariés;SALARIE;SUIVI_MINUTES\n");

            // A zip without the ARCAnH file and one without an ETAB line are both refused with a
            // message saying why.
            Assert.Contains("n'est pas un export ARCAnH HAD", Assert.Throws<AramisException>(() => new ImporterArcanhHADSrv().ImportArcanHHAD(autreZip)).Message);
            Assert.Contains("ETAB", Assert.Throws<AramisException>(() => new ImporterArcanhHADSrv().ImportArcanHHAD(sansEtab)).Message);

            // A refused import stores neither the establishment nor any SA.
            Assert.Null(new EtablissementSrv().RecupererEtabEnCours());
            Assert.Empty(new SaSrv().RecupererTouteSA());
        }

        [Fact]
        public void EcranArcanh_ImportPuisEffacementDevalideLesEtapesSuivantes()
        {
            DemarrerProgramme();
            using (BoitesMessage boites = new BoitesMessage())
            using (frmAramis fenetre = Fenetre.Ouvrir())
            {
                ucImportArcanh ecran = Fenetre.Ecran<ucImportArcanh>(fenetre);
                // The screen sits three controls below the main form.
                Assert.Same(fenetre, ecran.Parent.Parent.Parent);

                Fenetre.Champ<TextBox>(ecran, "txtParamArcanh").Text = Jeux.Arcanh(Fichier("arcanh.zip"), "EX_DG");
                Fenetre.Cliquer(ecran, "btnImporter_Click");
                Assert.Contains("L'import du fichier du paramétrage est correctement effectué", boites.Tout);
                Assert.EndsWith(Jeux.FINESS + " - HAD Exemple", fenetre.Text);
                Assert.Equal(3, Fenetre.Champ<ListView>(ecran, "listView1").Items.Count);
                Assert.Equal("ex-DG", Fenetre.Champ<Label>(ecran, "lblStatutValeur").Text);

                EtapeSrv etapes = new EtapeSrv();
                Assert.True(etapes.RecupererEtape(EnumEtape.ARCANH).Valide);
                // Following steps are validated by hand so the clear below can be seen to
                // devalidate them.
                etapes.ValiderEtape(EnumEtape.ImportPMSI);
                etapes.ValiderEtape(EnumEtape.IdentificationSejour);

                // Clearing the settings devalidates ARCANH and every step after it, and empties
                // FichierParam.
                Fenetre.Cliquer(ecran, "btnClear_Click");
                Assert.False(etapes.RecupererEtape(EnumEtape.ARCANH).Valide);
                Assert.False(etapes.RecupererEtape(EnumEtape.ImportPMSI).Valide);
                Assert.False(etapes.RecupererEtape(EnumEtape.IdentificationSejour).Valide);
                Assert.Equal(string.Empty, new EtablissementSrv().RecupererEtabEnCours().FichierParam);
            }
        }
    }
}
