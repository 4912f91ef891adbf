// Stand-in for the program's web server (PLAN D6): the signed update config of gaps/net.md §6.4
// that answers ?p=fistrobution. See the top of Program.cs.

using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace StandInServer
{
    /// <summary>
    /// Builds a user's config: the program's files, then the files of every mod in the user's
    /// choices (added ones to install, with enabled from the choice; removed ones as deletions),
    /// each with the SHA-256 and size of the served file, the user's acl numbers, and the whole
    /// &lt;orders&gt;…&lt;/orders&gt; span on one line, signed with the server's key.
    /// </summary>
    public static class ConfigBuilder
    {
        public static string Build(ServerData data, UserEntry user, Dictionary<string, ModChoice> choices)
        {
            StringBuilder orders = new StringBuilder("<orders>");
            orders.Append("<meta username=\"" + Escape(user.name) + "\" date=\"" + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + "\"/>");
            foreach (ushort acl in user.acl)
            {
                orders.Append("<acl>" + acl + "</acl>");
            }

            foreach (FileEntry file in data.LoadProgram().files)
            {
                orders.Append(Order(data, file, ServerData.ProgramFilePath(file), null, "1", false));
            }

            foreach (ModEntry mod in data.LoadCatalogue().mods)
            {
                ModChoice choice;
                if (!choices.TryGetValue(mod.id, out choice))
                {
                    continue;
                }

                string enabled = choice.added && choice.enabled == 1 ? "1" : "0";
                foreach (FileEntry file in mod.files)
                {
                    orders.Append(Order(data, file, ServerData.ModFilePath(mod, file), mod.id, enabled, !choice.added));
                }
            }

            orders.Append("</orders>");
            string span = orders.ToString();
            return "<fistrobution success=\"true\" worf=\"" + Sign(data.Key, span) + "\">" + span + "</fistrobution>";
        }

        /// <summary>
        /// Base64 of the RSASSA-PKCS1-v1_5 SHA-256 signature of the UTF-8 bytes of the span, as the
        /// client's RSAPKCS1SignatureDeformatter checks it.
        /// </summary>
        public static string Sign(RSACryptoServiceProvider key, string span)
        {
            byte[] digest;
            using (SHA256 sha256 = SHA256.Create())
            {
                digest = sha256.ComputeHash(Encoding.UTF8.GetBytes(span));
            }

            RSAPKCS1SignatureFormatter formatter = new RSAPKCS1SignatureFormatter(key);
            formatter.SetHashAlgorithm("SHA256");
            return Convert.ToBase64String(formatter.CreateSignature(digest));
        }

        static string Order(ServerData data, FileEntry file, string servedPath, string mod, string enabled, bool delete)
        {
            byte[] bytes = File.ReadAllBytes(data.LocalFile(servedPath));
            string sha;
            using (SHA256 sha256 = SHA256.Create())
            {
                sha = BitConverter.ToString(sha256.ComputeHash(bytes)).Replace("-", string.Empty).ToLowerInvariant();
            }

            return "<order sha=\"" + sha + "\" clientpath=\"" + Escape(file.clientpath) + "\" name=\"" + Escape(file.name)
                + "\" remotepath=\"" + Escape(data.FileUrl(servedPath)) + "\" delete=\"" + (delete ? 1 : 0)
                + "\" restart=\"" + file.restart + "\" size=\"" + bytes.Length + "\" type=\"file\" version=\"" + Escape(file.version) + "\""
                + (mod != null ? " mod=\"" + Escape(mod) + "\"" : "")
                + " enabled=\"" + enabled + "\" autoload=\"" + Escape(file.autoload) + "\" manload=\"" + Escape(file.manload) + "\"/>";
        }

        static string Escape(string value)
        {
            return SecurityElement.Escape(value ?? "");
        }
    }
}
