using System;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.AramisBase.COMMON
{
    /// <summary>
    /// Boîtes de message de l'application.
    /// </summary>
    public static class MessageEnc
    {
        public static void MessageInfo(string titre, string message)
        {
            MessageBox.Show(message, titre, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void MessageError(string titre, string message)
        {
            MessageBox.Show(message, titre, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Pose une question ; vrai si l'utilisateur répond Oui.</summary>
        public static bool MessageAsk(string titre, string message)
        {
            return MessageBox.Show(message, titre, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Affiche une erreur ; une information (AramisInfoException), même enveloppée, est affichée comme telle.
        /// </summary>
        internal static void MessageException(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                AramisInfoException info = e as AramisInfoException;
                if (info != null)
                {
                    MessageInfo(info.Titre, info.Message);
                    return;
                }
            }
            MessageError("Erreur", ex.Message);
        }
    }
}
