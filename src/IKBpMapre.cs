/*
 * Declares, under a fixed COM GUID, the operations KBpMapre exposes to COM callers beside its
 * IAppServer members. Most of them pass data as loosely typed object values, which the
 * implementation casts to object arrays before calling the service.
 */
namespace KBpMapreBD
{
    using Midas;
    using System;
    using System.Runtime.InteropServices;

    [Guid("111A740D-8FE6-4A54-89F8-24B411F77688"), ComVisible(true)]
    public interface IKBpMapre
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
