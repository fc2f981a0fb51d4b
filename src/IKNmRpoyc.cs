/*
 * Declares the COM-visible contract of the server object, with a fixed Guid so COM clients bind to
 * a stable interface identity. Array arguments are typed object so COM variants can carry them,
 * and the implementing class casts them to object[].
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRpoycBD
{
    [Guid("9C6FF0F0-BEBA-491F-BCED-5D0B66CBE25A"), ComVisible(true)]
    public interface IKNmRpoyc
    {
        /// <summary>
        /// Must run before any other member, because it creates the channel they all use.
        /// </summary>
        void Set_Appserver(string host, string port);

        int ProgramLogin
        (
            object p_data_in,
            out object p_data_out,
            out string p_txtError
        );

        int Generic
    (
        object pDataIN,
        out object pDataOUT
    );

        System.DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo
        (
             object pArrPrograma,
             string pStParams,
             string pStTipUsua,
             string pStCodUsua,
        out object pDataOUT
        );

        int GenerarRMT
        (
        object pDataIN
        );

        void AsignaEmpresa
        (
        object pDataIN
        );

        int EjecutarSQL(
        object pDataIN,
        out object pDataOUT,
        out string pStError
        );
    }
}
