namespace Quatevia.ENCC.Aramis {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres choses, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Message {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Message() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quatevia.ENCC.Aramis.Message", typeof(Message).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous devez sélectionner un choix d&apos;identification du séjour dans paramétrage !.
        /// </summary>
        internal static string ERREUR_CHOIX_IDENTIFICATION {
            get {
                return ResourceManager.GetString("ERREUR_CHOIX_IDENTIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous ne pouvez pas accéder aux fichiers M0101 et M0100. Vérifiez avec votre établissement que vous avez effectué tous les paramétrages nécessaires pour recevoir ces informations....
        /// </summary>
        internal static string ERREUR_CODE_ACCES_M0 {
            get {
                return ResourceManager.GetString("ERREUR_CODE_ACCES_M0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La période n&apos;est pas valide. Aucun identifiant ne correspond dans ARCANH.....
        /// </summary>
        internal static string ERREUR_PERIODE_NONVALIDE {
            get {
                return ResourceManager.GetString("ERREUR_PERIODE_NONVALIDE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;archive {0} a été générée dans le dossier :{1}.
        /// </summary>
        internal static string EXPORT_OK {
            get {
                return ResourceManager.GetString("EXPORT_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous devez remplir le fichier à importer.
        /// </summary>
        internal static string FIC_IMPORT_OBLIGATOIRE {
            get {
                return ResourceManager.GetString("FIC_IMPORT_OBLIGATOIRE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le fichier est completement conforme. Vous pouvez enregistrer le fichier issu du contrôle avec un logiciel de " lecture " des fichiers csv, puis générer la feuille de synthèse. Vous pouvez également importer le fichier csv pour générer le rapport du méta-contrôle..
        /// </summary>
        internal static string FICHIER_OK {
            get {
                return ResourceManager.GetString("FICHIER_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;import est correctement effectué.
        ///Passer à l&apos;étape suivante.
        /// </summary>
        internal static string IMPORT_OK {
            get {
                return ResourceManager.GetString("IMPORT_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;import du fichier du paramétrage est correctement effectué.
        ///Vous pouvez passer à l&apos;étape suivante..
        /// </summary>
        internal static string PARAMETRAGE_OK {
            get {
                return ResourceManager.GetString("PARAMETRAGE_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous devez indiquer le chemin de la sauvegarde.
        /// </summary>
        internal static string REMPLIR_EMPLACEMENT_SAUV {
            get {
                return ResourceManager.GetString("REMPLIR_EMPLACEMENT_SAUV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous devez remplir le fichier à importer..
        /// </summary>
        internal static string REMPLIR_FICHIER {
            get {
                return ResourceManager.GetString("REMPLIR_FICHIER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous devez remplir le fichier de correspondance..
        /// </summary>
        internal static string REMPLIR_FICHIER_CORRESPONDANCE {
            get {
                return ResourceManager.GetString("REMPLIR_FICHIER_CORRESPONDANCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Identification du séjour.
        /// </summary>
        internal static string TITRE_ERREUR_IDENTSEJ {
            get {
                return ResourceManager.GetString("TITRE_ERREUR_IDENTSEJ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichier caractéristique du temps de prise en charge des séjours.
        /// </summary>
        internal static string TITRE_FIC_CHARGE1 {
            get {
                return ResourceManager.GetString("TITRE_FIC_CHARGE1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichier caractéristique du temps de toilette et soins d&apos;hygiène.
        /// </summary>
        internal static string TITRE_FIC_CHARGE2 {
            get {
                return ResourceManager.GetString("TITRE_FIC_CHARGE2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichier caractéristique du temps de prise des repas.
        /// </summary>
        internal static string TITRE_FIC_CHARGE3 {
            get {
                return ResourceManager.GetString("TITRE_FIC_CHARGE3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichier caractéristique du temps de charge pour l&apos;entretien de la chambre.
        /// </summary>
        internal static string TITRE_FIC_CHARGE4 {
            get {
                return ResourceManager.GetString("TITRE_FIC_CHARGE4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichier caractéristique des besoins en logistique dédiée au patient.
        /// </summary>
        internal static string TITRE_FIC_LOGIST7 {
            get {
                return ResourceManager.GetString("TITRE_FIC_LOGIST7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichier suivi des séjours.
        /// </summary>
        internal static string TITRE_FIC_SUIVI5 {
            get {
                return ResourceManager.GetString("TITRE_FIC_SUIVI5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fichier suivi des actes des patients.
        /// </summary>
        internal static string TITRE_FIC_SUIVI6 {
            get {
                return ResourceManager.GetString("TITRE_FIC_SUIVI6", resourceCulture);
            }
        }
    }
}
