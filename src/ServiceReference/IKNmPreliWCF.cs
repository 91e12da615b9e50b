using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Runtime.InteropServices.ComTypes;



namespace KNmPreliBD.ServiceReference
{
    #region Service Contract

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://valrevia", ConfigurationName = "ServiceReference.IKNmPreliWCF" ,SessionMode =System.ServiceModel.SessionMode.Required)]
    public interface IKNmPreliWCF
    {
        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/AS_ApplyUpdates", ReplyAction = "http://valrevia/IKNmPreliWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/AS_GetRecords", ReplyAction = "http://valrevia/IKNmPreliWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/AS_DataRequest", ReplyAction = "http://valrevia/IKNmPreliWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/AS_GetProviderNames", ReplyAction = "http://valrevia/IKNmPreliWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/AS_GetParams", ReplyAction = "http://valrevia/IKNmPreliWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/AS_RowRequest", ReplyAction = "http://valrevia/IKNmPreliWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/AS_Execute", ReplyAction = "http://valrevia/IKNmPreliWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/ProgramLogin", ReplyAction = "http://valrevia/IKNmPreliWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/Generic", ReplyAction = "http://valrevia/IKNmPreliWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        #region Prestaciones Uniformes

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/BuscarFechaServidor", ReplyAction = "http://valrevia/IKNmPreliWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/ActualizarSalidas", ReplyAction = "http://valrevia/IKNmPreliWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/BuscarPathProgramaArreglo", ReplyAction = "http://valrevia/IKNmPreliWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        #endregion
    
        #region Remuneraciones Negativas

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/GenerarRMT", ReplyAction = "http://valrevia/IKNmPreliWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        #endregion
    
        #region Varios

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/AsignaEmpresa", ReplyAction = "http://valrevia/IKNmPreliWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/EjecutarSQL", ReplyAction = "http://valrevia/IKNmPreliWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        #endregion
    
        #region Progreso Automatico

        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/Procesar", ReplyAction = "http://valrevia/IKNmPreliWCF/ProcesarResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://valrevia/IKNmPreliWCF/Progreso", ReplyAction = "http://valrevia/IKNmPreliWCF/ProgresoResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
        #endregion
    }




    #endregion
}
