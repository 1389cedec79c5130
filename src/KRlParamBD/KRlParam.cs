/*
 * Exposes IKRlParam and IAppServer to COM clients and forwards each call to a WCF service proxy
 * held in com. Set_Appserver must run first: it stores the server and port and builds that proxy.
 * ProgramLogin keeps its input so that InicializaServer can rebuild the channel and replay the
 * login. Some calls then retry once when they hit a CommunicationException or TimeoutException.
 * Any other failure is rethrown as a COMException, and object arguments that arrive as DBNull or
 * scalars are turned into object arrays before forwarding. Dispose closes the channel, or aborts
 * it if it has faulted.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.Runtime.InteropServices;
using Midas;
using System.Web;
using KactusDiscovery;
using KRlParamBD.ServiceReference;

namespace KRlParamBD
{
    [ProgId("KRlParamBD.KRlParam")]
    [Guid("4B3393B4-BF11-43FA-B0BC-F98B3F54D69C")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KRlParam : IKRlParam, IAppServer, IDisposable 
     
    {

       /// <summary>
       /// Service proxy used by every forwarding method. It is null until Set_Appserver runs; a
       /// call made before that throws a NullReferenceException, which the general catch wraps into
       /// a COMException.
       /// </summary>
       private IKRlParamWCF com;
       /// <summary>
       /// Input of the most recent ProgramLogin call; InicializaServer replays it to log in again
       /// on a new channel.
       /// </summary>
       private object g_data_in;
       /// <summary>
       /// Out targets for the replayed login in InicializaServer; g_Txterror becomes the
       /// COMException message when that login returns 1.
       /// </summary>
       private object g_data_out;
       private string g_Txterror;

       /// <summary>
       /// Server and port from the last Set_Appserver call, kept so InicializaServer can build a
       /// fresh channel to the same endpoint.
       /// </summary>
       string g_servidor;
       string g_puerto;
       /// <summary>
       /// Inactivity-timeout text asking the user to log in again, appended after the exception
       /// type name when communication or timeout errors are reported without a retry.
       /// </summary>
       private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

       public KRlParam()
       {
       }

       /// <summary>
       ///     Reinicia el serverProyectosSBD
       /// </summary>
       private void InicializaServer()
       {
           // The proxy is rebuilt first, so the replayed login and the caller's following retry
           // both go over the new com channel.
           Set_Appserver(this.g_servidor, this.g_puerto);
           // ProgramLogin returns 1 for its own communication or timeout failures, so a failed
           // re-login ends here as a COMException and the caller's retry never runs.
           if (ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
               throw new System.Runtime.InteropServices.COMException(this.g_Txterror);
       }

       #region WCFProyectos

       public void Set_Appserver(string pStServidor, string pStPuerto)
       {

           g_servidor = pStServidor;
           g_puerto = pStPuerto;

           // Replaces com on every call with the channel of a ServiceWrapper built from this
           // server and port.
           com = new ServiceWrapper<IKRlParamWCF>(pStServidor, pStPuerto).Channel;

       }

       private void OnChannelFaulted(object sender, EventArgs e)
       {
          
        }


       #endregion



       #region IAppServer Members
       /// <summary>
       /// Retries once after re-login on communication or timeout errors. FaultException is caught
       /// first because it derives from CommunicationException, so a service-side fault becomes a
       /// COMException carrying the service's message instead of triggering a retry.
       /// </summary>
       public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
       {
           try
           {
               object wRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a database null
                // rather than a null reference.
                return wRetorno==null? DBNull.Value:wRetorno;
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               //Se Vuelve a Inicializar el Server
               InicializaServer();
               //Se  ejecuta el metodo correspondiente
               object wRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
               // The retry runs inside the catch block, so if it fails again that exception leaves
               // the method as is; the sibling catch clauses do not convert it into a
               // COMException.
               return wRetorno == null ? DBNull.Value : wRetorno;
           }
           catch (TimeoutException e)
           {
               //Se Vuelve a Inicializar el Server
               InicializaServer();
               //Se  ejecuta el metodo correspondiente
               object wRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
               return wRetorno == null ? DBNull.Value : wRetorno;
           }
           catch (Exception e)
           {
               // Any other error is reported with its full type name prefixed to its message, for
               // example System.NullReferenceException when Set_Appserver was never called.
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
           }
       }

       /// <summary>
       /// The service contract takes Params as object[], so the arguments are normalized first. A
       /// null CommandText becomes "", and DBNull Params becomes the one-element array {""}. A
       /// scalar such as 7 becomes {7}, and an existing array is passed unchanged.
       /// </summary>
       public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
       {

           if (CommandText == null) { CommandText = ""; }
           if (Params is System.DBNull) { Params = ""; }
           object[] oData;
           if (Params is object[] && !(Params is System.DBNull))
           {
               oData = (object[])Params;
           }
           else
           {
               oData = new object[1];
               oData[0] = Params;
           }
           try
           {
               object oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oData, ref OwnerData);
               // The caller's Params is reset to "" after the call; whatever the service writes
               // back into oData is not returned to the caller.
               Params = "";
               return oReturn;
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               //Se Vuelve a Inicializar el Server
               InicializaServer();
               //Se  ejecuta el metodo correspondiente
               object oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oData, ref OwnerData);
               // The retry reuses the already normalized oData and the same OwnerData reference.
               Params = "";
               return oReturn;
           }
           catch (TimeoutException e)
           {
               //Se Vuelve a Inicializar el Server
               InicializaServer();
               //Se  ejecuta el metodo correspondiente
               object oReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oData, ref OwnerData);
               Params = "";
               return oReturn;
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
           }
       }

       /// <summary>
       /// Data must be DBNull or an object array, and DBNull is sent as {""}. The cast runs before
       /// the try, so a non-array Data raises InvalidCastException directly instead of a
       /// COMException.
       /// </summary>
       public object AS_DataRequest(string ProviderName, object Data)
       {
           object[] oData;
           if (!(Data is System.DBNull))
           {
               oData = (object[])Data;
           }
           else
           {
               oData = new object[1];
               oData[0] = "";
           }
           try
           {
               // Only communication errors lead to a re-login and a single retry; a timeout is
               // reported with the inactivity text instead.
               return this.com.AS_DataRequest(ProviderName, oData);
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               //Se Vuelve a Inicializar el Server
               InicializaServer();
               //Se  ejecuta el metodo correspondiente
               return com.AS_DataRequest(ProviderName, oData);
           }
           catch (TimeoutException e)
           {
               // Timeouts report the exception type name followed by the inactivity text, not the
               // original exception message.
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
           }
       }

       /// <summary>
       /// Uses the same mapping as AS_DataRequest: one retry after re-login on communication
       /// errors, and the inactivity text on timeout.
       /// </summary>
       public object AS_GetProviderNames()
       {
           try
           {
               return com.AS_GetProviderNames();
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               //Se Vuelve a Inicializar el Server
               InicializaServer();
               //Se  ejecuta el metodo correspondiente
               return com.AS_GetProviderNames();
           }
           catch (TimeoutException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
           }
       }

       public object AS_GetParams(string ProviderName, ref object OwnerData)
       {
           try
           {
               return com.AS_GetParams(ProviderName, ref OwnerData);
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               //Se Vuelve a Inicializar el Server
               InicializaServer();
               //Se  ejecuta el metodo correspondiente
               return com.AS_GetParams(ProviderName, ref OwnerData);
           }
           catch (TimeoutException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
           }
       }

       /// <summary>
       /// OwnerData is passed by reference to the service on both the first call and the retry, so
       /// the service's changes reach the caller.
       /// </summary>
       public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
       {
           try
           {
               return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               //Se Vuelve a Inicializar el Server
               InicializaServer();
               //Se  ejecuta el metodo correspondiente
               return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
           }
           catch (TimeoutException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
           }
       }

       /// <summary>
       /// No failure here leads to a resend of the command; every failure becomes a COMException. A
       /// communication error carries only its own message, without the type name.
       /// </summary>
       public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
       {
           try
           {
               com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               //No se puede reiniciar la conexión ya que se trata de update o insert
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (TimeoutException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
           }
       }
       #endregion

       #region Miembros de IKRlParam

       /// <summary>
       /// Returns the service's result code, or 1 with the exception text when the channel fails or
       /// times out, which InicializaServer treats as a failed login. g_data_in is saved before the
       /// cast, so a later replay sends exactly what the caller passed.
       /// </summary>
       public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
       {
           try
           {
               g_data_in = p_data_in;
               object[] pDataIn = (object[])p_data_in;

               object[] pDataOut;
               
               int wRetorno = com.ProgramLogin( pDataIn, out pDataOut, out p_txtError);
               p_data_out = pDataOut;
               return wRetorno;

           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               // In the failure case p_data_out is a boxed 0, not an array.
               p_data_out = 0;
               p_txtError = e.Message;
               return 1;
           }
           catch (TimeoutException e)
           {
               p_data_out = 0;
               p_txtError = e.Message;
               return 1;
           }
           catch (Exception e)
           {
               // Other errors, including an InvalidCastException from a non-array p_data_in, are
               // rethrown with only their message.
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
       }

       /// <summary>
       /// DBNull input is sent as {""}; any other value must be an object array, and that cast runs
       /// before the try. No failure is retried: communication errors and timeouts both report the
       /// inactivity text.
       /// </summary>
       public int Generic(object pDataIN, out object pDataOUT)
       {
           object[] pDataIn; 
           if (pDataIN is System.DBNull)
           {
               pDataIn = new object[1];
               pDataIn[0] = "";
           }
           else
           {
               pDataIn = (object[])pDataIN;  
           }
           try
           {
               object[] pDataOut;
               int wRetorno = com.Generic(pDataIn, out pDataOut);
               pDataOUT = pDataOut;

               return wRetorno;
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
           }
           catch (TimeoutException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
           }
       }
       #endregion

       #region Miembros de IKRlParam2

       /// <summary>
       /// Returns the service's DateTime with no retry. The reported text puts two spaces between
       /// the type name and the message, unlike the AS_ methods.
       /// </summary>
       public DateTime BuscarFechaServidor()
       {
           try
           {
               return com.BuscarFechaServidor();
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
           }
           catch (TimeoutException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
           }
       }

	    #endregion

       /// <summary>
       /// Uses the same no-retry error mapping as BuscarFechaServidor; the call returns nothing.
       /// </summary>
       public void ActualizarSalidas(string pStCodProg)
       {

           try
           {
               com.ActualizarSalidas(  pStCodProg);
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
           }
           catch (TimeoutException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
           }
       }

	   /// <summary>
	   /// pArrPrograma is cast inside the try, so a non-array argument ends as a COMException
	   /// naming InvalidCastException. pDataOUT is assigned only when the call succeeds.
	   /// </summary>
	   public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams,string pStTipUsua , string pStCodUsua ,  out object pDataOUT)
       {
           try
           {
               object[] pArrProgram = (object[])pArrPrograma;
               object[] pDataOut;
               com.BuscarPathProgramaArreglo(pArrProgram, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
               pDataOUT = pDataOut;

           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
           }
           catch (TimeoutException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
           }

       }
       
       /// <summary>
       /// Returns the service's integer code unchanged; a null pDataIN casts to null and is
       /// forwarded as null.
       /// </summary>
       public int GenerarRMT(object pDataIN)
       {
           object[] pDataIn;
           try
           {
               pDataIn = (object[])pDataIN;

               int wRetorno = com.GenerarRMT(  pDataIn);

               return wRetorno;
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
           }
           catch (TimeoutException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
           }
       }

       /// <summary>
       /// pDataIN must be an object array; the call has no result, and no failure is retried.
       /// </summary>
       public void AsignaEmpresa(object pDataIN)
       {
           object[] pDataIn;
           try
           {
               pDataIn = (object[])pDataIN;

               com.AsignaEmpresa(pDataIn);
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
           }
           catch (TimeoutException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
           }
       }

       /// <summary>
       /// Unlike the other IKRlParam calls, this one retries once after re-login on communication
       /// errors and timeouts. The retry casts pDataIN again and fills pDataOUT and pStError from
       /// the second call. A second failure leaves the catch block without being handled by the
       /// later catch clauses.
       /// </summary>
       public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
       {
           object[] pDataIn;
           object[] pDataOut;
           try
           {
               pDataIn = (object[])pDataIN;
               int wRetorno = com.EjecutarSQL(pDataIn, out  pDataOut, out pStError);
               pDataOUT = pDataOut;
               return wRetorno;
           }
           catch (FaultException e)
           {
               throw new System.Runtime.InteropServices.COMException(e.Message);
           }
           catch (CommunicationException e)
           {
               //Se Vuelve a Inicializar el Server
               InicializaServer();
               //Se  ejecuta el metodo correspondiente
               pDataIn = (object[])pDataIN;
               int wRetorno = com.EjecutarSQL(pDataIn, out  pDataOut, out pStError);
               pDataOUT = pDataOut;
               return wRetorno;
           }
           catch (TimeoutException e)
           {
               //Se Vuelve a Inicializar el Server
               InicializaServer();
               //Se  ejecuta el metodo correspondiente
               pDataIn = (object[])pDataIN;
               int wRetorno = com.EjecutarSQL(pDataIn, out  pDataOut, out pStError);
               pDataOUT = pDataOut;
               return wRetorno;
           }
           catch (Exception e)
           {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
           }

       }




       #region IDisposable Members

       /// <summary>
       /// Implementación de la inferfaz IDisposable 
       /// </summary>
       public void Dispose()
       {
           // com is null when Set_Appserver never ran, and then there is nothing to close.
           if (com != null)
           {
               // Close on a faulted WCF channel throws, so a faulted channel is aborted instead;
               // any other state is shut down with Close.
               if (((IClientChannel)com).State == CommunicationState.Faulted)
               {
                   ((IClientChannel)com).Abort();
               }
               else
               {
                   ((IClientChannel)com).Close();
               }
           }
       }

       #endregion


    }
    }
