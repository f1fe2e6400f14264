namespace KNmItctiBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmItctiWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmItctiWCF
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmItctiWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmItctiWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmItctiWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmItctiWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/AS_GetParams", ReplyAction="http://kactus/IKNmItctiWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmItctiWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/AS_Execute", ReplyAction="http://kactus/IKNmItctiWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/ProgramLogin", ReplyAction="http://kactus/IKNmItctiWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/Generic", ReplyAction="http://kactus/IKNmItctiWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmItctiWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmItctiWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmItctiWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/GenerarRMT", ReplyAction="http://kactus/IKNmItctiWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmItctiWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmItctiWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/Procesar", ReplyAction="http://kactus/IKNmItctiWCF/ProcesarResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmItctiWCF/Progreso", ReplyAction="http://kactus/IKNmItctiWCF/ProgresoResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
