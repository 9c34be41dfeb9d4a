namespace KBpMapreBD.ServiceReference
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), ServiceContract(ConfigurationName="ServiceReference.IKBpMapreWCF", Namespace="http://kactus", SessionMode=SessionMode.Required)]
    public interface IKBpMapreWCF
    {
        [OperationContract(Action="http://kactus/IKBpMapreWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKBpMapreWCF/AS_ApplyUpdatesResponse"), ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKBpMapreWCF/AS_DataRequest", ReplyAction="http://kactus/IKBpMapreWCF/AS_DataRequestResponse"), ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKBpMapreWCF/AS_Execute", ReplyAction="http://kactus/IKBpMapreWCF/AS_ExecuteResponse")]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKBpMapreWCF/AS_GetParams", ReplyAction="http://kactus/IKBpMapreWCF/AS_GetParamsResponse"), ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKBpMapreWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKBpMapreWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        [OperationContract(Action="http://kactus/IKBpMapreWCF/AS_GetRecords", ReplyAction="http://kactus/IKBpMapreWCF/AS_GetRecordsResponse"), ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKBpMapreWCF/AS_RowRequest", ReplyAction="http://kactus/IKBpMapreWCF/AS_RowRequestResponse"), ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKBpMapreWCF/AsignaEmpresa", ReplyAction="http://kactus/IKBpMapreWCF/AsignaEmpresaResponse"), ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        [OperationContract(Action="http://kactus/IKBpMapreWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKBpMapreWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();
        [OperationContract(Action="http://kactus/IKBpMapreWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKBpMapreWCF/BuscarPathProgramaArregloResponse"), ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        [OperationContract(Action="http://kactus/IKBpMapreWCF/ActualizarSalidas", ReplyAction="http://kactus/IKBpMapreWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        [OperationContract(Action="http://kactus/IKBpMapreWCF/EjecutarSQL", ReplyAction="http://kactus/IKBpMapreWCF/EjecutarSQLResponse"), ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [OperationContract(Action="http://kactus/IKBpMapreWCF/Generic", ReplyAction="http://kactus/IKBpMapreWCF/GenericResponse"), ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        [OperationContract(Action="http://kactus/IKBpMapreWCF/GenerarRMT", ReplyAction="http://kactus/IKBpMapreWCF/GenerarRMTResponse"), ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKBpMapreWCF/ProgramLogin", ReplyAction="http://kactus/IKBpMapreWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
