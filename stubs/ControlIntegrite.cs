// Stand-in for the integrity library Atih.ControlIntegrite.dll of the Windows installation, which is not available here.
// It computes the installation signature for real: a SHA-1 over the listed files that exist. The paths come with
// Windows separators and are read with this host's; files of the Windows installation that this build does not ship are skipped.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quatevia.ControlIntegrite
{
    public static class ControlIntegrite
    {
        public static string CalculVersion(string[] fichiers)
        {
            using (SHA1 sha = SHA1.Create())
            {
                foreach (string fichier in fichiers)
                {
                    string chemin = fichier.Replace('\\', Path.DirectorySeparatorChar);
                    if (!File.Exists(chemin))
                    {
                        continue;
                    }
                    byte[] nom = Encoding.UTF8.GetBytes(Path.GetFileName(chemin));
                    sha.TransformBlock(nom, 0, nom.Length, null, 0);
                    byte[] contenu = File.ReadAllBytes(chemin);
                    sha.TransformBlock(contenu, 0, contenu.Length, null, 0);
                }
                sha.TransformFinalBlock(new byte[0], 0, 0);
                return BitConverter.ToString(sha.Hash).Replace("-", string.Empty);
            }
        }
    }
}
