/*
 * COM-visible contract with a fixed GUID through which COM clients pick the application server and
 * then call login, generic, SQL, date, path and company operations, passing arguments as plain
 * objects and receiving several results through out parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace KRlParamBD
{
    [Guid("B8C2772E-D29F-4EAE-ADE4-DE42944547BB")]
    [ComVisible(true)]
    public interface IKRlParam 
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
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
