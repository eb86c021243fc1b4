using System;
using System.Runtime.InteropServices;

namespace RENBEMEX.MIS.InteropsHandler
{
    /// <summary>
    /// The native declarations of ObfuscateUtilityDll.
    /// </summary>
    public class Declaration
    {
        [DllImport("ObfuscateUtilityDll.dll", EntryPoint = "?fnResolveAssembly@@YG_NPADPAEAAH2@Z", CharSet = CharSet.Ansi)]
        private static extern bool fnResolveAssembly(string cBinFileName, byte[] arrData, ref int narrDataLen, ref int nErrNumber);

        /// <summary>
        /// Resolves an assembly's bytes in place through MIS.bin; throws DllNotFoundException
        /// where the DLL is absent.
        /// </summary>
        public bool ResolveAssembly(string binFile, byte[] data, ref int length, ref int error)
        {
            return fnResolveAssembly(binFile, data, ref length, ref error);
        }
    }

    public class DeclarationFactory
    {
        public static readonly DeclarationFactory Instance = new DeclarationFactory();

        private Declaration m_Declaration = new Declaration();

        public Declaration GetDeclaration()
        {
            return m_Declaration;
        }
    }
}
