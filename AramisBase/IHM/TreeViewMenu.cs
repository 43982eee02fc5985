using System.Drawing;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Menu des étapes de la fenêtre principale : chaque noeud porte l'étape de son écran
    /// et prend la couleur de l'état de cette étape.
    /// </summary>
    public class TreeViewMenu
    {
        private static readonly TreeViewMenu _instance = new TreeViewMenu();
        private TreeView _arbre;

        private TreeViewMenu()
        {
        }

        public static TreeViewMenu GetInstance()
        {
            return _instance;
        }

        /// <summary>Arbre affiché par la fenêtre principale.</summary>
        internal TreeView Arbre
        {
            set { _arbre = value; }
        }

        /// <summary>
        /// Met à jour les noeuds : étape validée en vert, étape indisponible en gris.
        /// Sans fenêtre principale, il n'y a rien à afficher.
        /// </summary>
        public void GererAffichageMenu()
        {
            if (_arbre == null || _arbre.IsDisposed)
            {
                return;
            }
            EtapeSrv etapeSrv = new EtapeSrv();
            foreach (TreeNode noeud in _arbre.Nodes)
            {
                EnumEtape etape = (EnumEtape)noeud.Tag;
                if (etapeSrv.RecupererEtape(etape).Valide)
                {
                    noeud.ForeColor = Color.DarkGreen;
                }
                else if (etapeSrv.GererMessageEtape(etape) != string.Empty)
                {
                    noeud.ForeColor = Color.Gray;
                }
                else
                {
                    noeud.ForeColor = Color.Black;
                }
            }
        }
    }
}
