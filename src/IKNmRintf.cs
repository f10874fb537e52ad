/*
 * Declares the COM-visible operations that KNmRintf forwards to the WCF service, with arrays and
 * results typed as object so COM clients can pass variants.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRintfBD
{
    [ComVisible(true)]
    [Guid("500D9D59-3CFE-4D74-91CB-07FCDC3CBC12")]
    public interface IKNmRintf
    {
        void Set_Appserver(string servidor, string servicio);
        /// <summary>
        /// p_data_in must be an object[] at run time, because KNmRintf casts it.
        /// </summary>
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
