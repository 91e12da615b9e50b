/*
 * Declares the COM-visible contract that KNmPreli implements: choosing the application server,
 * logging in, a generic call and the business operations. Most of these take untyped object
 * values, which the implementation casts to object arrays before sending them to the WCF service.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPreliBD
{
    [ComVisible(true), System.Runtime.InteropServices.GuidAttribute("FA770351-EE67-425A-916F-3C1EFA02EAC2")]
    public interface IKNmPreli
    {
        void Set_Appserver(string server, string service);
        /// <summary>
        /// The implementation keeps p_data_in so that it can repeat this login after reconnecting.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);


        #region Prestaciones Uniformes

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);

        #endregion

        #region Remuneraciones Negativas

        int GenerarRMT(Object pDataIN);

        #endregion

        #region Varios

        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);

        int Procesar(Object pDataIn, out Object pDataOut, out string pStError);
        int Progreso(Object pDataIn, out Object pDataOut, out string pStError);

        #endregion
    }
}
