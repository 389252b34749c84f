/*
 * Sends an Apple push notification to devices chosen from the Equipment table and logs each send
 * in SendInfo. Page_Load reads Type, Contents and Where from the request. PostInfo turns Type into
 * the Equipment column that Where is matched against (1 UDID, 2 MODEL, 3 Region). SendMes then
 * queues one notification per matching UDID on a single NotificationService and calls ExecuteSql
 * to insert a SendInfo row for each. It writes success and failure counts, both based on those
 * inserts, back as the response text.
 */
using System;
using System.Data;
using System.IO;
using DAL;
using MySQLDriverCS;
using JdSoft.Apple.Apns.Notifications;

public partial class _PostInfo : System.Web.UI.Page
{

    /// <summary>
    /// Runs only on the first request, not on postbacks. Any exception is swallowed and the
    /// response stays empty, including int.Parse failing on a missing or non-numeric Type.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            try

            {
                int Type = int.Parse(Request["Type"]);
                string Contents = Request["Contents"];
                string Where = Request["Where"];
                // The ToString of a parsed int is never empty, so in effect only a null or empty
                // Contents stops the send.
                if (String.IsNullOrEmpty(Type.ToString()) || String.IsNullOrEmpty(Contents))
                {
                    return;
                }
                PostInfo(Type, Where, Contents);
            }
            catch
            {

            }
        }    
    }


    #region 发送消息

    /// <summary>
    /// Any Type other than 1, 2 or 3 writes nothing. Each branch writes the SendMes summary, or an
    /// empty string if the query throws before str is assigned.
    /// </summary>
    private void PostInfo(int Type, string Where, string Contents)
    {
        string str = "";
        if (Type == 1)
        {
            try
            {

                DataTable dt = SqlHelper.Get_DataTable("SELECT UDID FROM Equipment where UDID=@Where", SqlHelper.ConnStr, "Equipment", new MySQLParameter("@Where", Where));
                str = SendMes(dt,Contents);                    
                Response.Write(str);
            }
            catch
            {
                Response.Write(str);
            }
        }
        if(Type==2)
        {
            try
            {

                DataTable dt = SqlHelper.Get_DataTable("SELECT UDID FROM Equipment where MODEL=@Where", SqlHelper.ConnStr, "Equipment", new MySQLParameter("@Where", Where));
                str = SendMes(dt, Contents);
                Response.Write(str);
            }
            catch
            {
                Response.Write(str);
            }
        }
        if(Type==3)
        {
            try
            {

                DataTable dt = SqlHelper.Get_DataTable("SELECT UDID FROM Equipment where Region=@Where", SqlHelper.ConnStr, "Equipment", new MySQLParameter("@Where", Where));
                str = SendMes(dt ,Contents);
                Response.Write(str);
            }
            catch
            {
                Response.Write(str);
            }
        }
    }

    #endregion

    #region 消息发送

    /// <summary>
    /// Opens one sandbox NotificationService with a certificate file resolved against the
    /// application base directory, then loops over the rows. A row counts as a success only when
    /// its SendInfo insert returns a positive count; delivery results reach only the console
    /// handlers. Any exception in setup or in the loop returns its message instead of the summary.
    /// </summary>
    public static string SendMes(DataTable dt,string Contents)
    {
        try
        { 
            //初始化
            int SuccessNum=0;
            int FailNum=0;
            string FailedUDIDS="";
            bool sandbox = true;
            // Overwritten by each row's UDID inside the loop.
            string deviceToken = "<DEVICE_TOKEN>" ;
            string p12File = ".\\aps_developer_identity.p12";
            string p12FilePassword = "<P12_PASSWORD>";
            int result=0;
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p12File);  
            NotificationService service = new NotificationService(sandbox, path, p12FilePassword, 1); 
            service.SendRetries = 5; 
            service.ReconnectDelay = 5000;  

            service.Error += new NotificationService.OnError(service_Error);
            service.NotificationTooLong += new NotificationService.OnNotificationTooLong(service_NotificationTooLong);

            service.BadDeviceToken += new NotificationService.OnBadDeviceToken(service_BadDeviceToken);
            service.NotificationFailed += new NotificationService.OnNotificationFailed(service_NotificationFailed);
            service.NotificationSuccess += new NotificationService.OnNotificationSuccess(service_NotificationSuccess);
            service.Connecting += new NotificationService.OnConnecting(service_Connecting);
            service.Connected += new NotificationService.OnConnected(service_Connected);
            service.Disconnected += new NotificationService.OnDisconnected(service_Disconnected);

            // With no matching rows the loop is skipped and the summary reports zero successes and
            // zero failures.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
               deviceToken = dt.Rows[i]["UDID"].ToString();               
                Notification notification = new Notification(deviceToken);
                // Contents is used as a format string with the row index as {0}, so "Item {0}" on
                // the third row becomes "Item 2". An unmatched brace throws and ends the whole
                // loop through the outer catch.
                notification.Payload.Alert.Body = String.Format( Contents,i);
                notification.Payload.Sound = "default";
                notification.Payload.Badge = 1;             
                   service.QueueNotification(notification);
                   // The logged text is the raw Contents, not the formatted body, and the insert
                   // runs whether or not the notification is later delivered.
                   result = ExecuteSql(deviceToken, Contents);
                   if (result > 0)
                   {
                       SuccessNum = SuccessNum + 1;
                   }
                   else
                   {
                       FailNum = FailNum + 1;
                       // Failed UDIDs are joined with a trailing comma, e.g. two failures give
                       // "a,b,".
                       FailedUDIDS += dt.Rows[i]["UDID"].ToString() + ",";  
                   }
              
            }
            service.Close();
            service.Dispose();
            // The list of failed UDIDs is appended to the summary only when at least one insert
            // failed.
            if (FailNum > 0)
            {
                return "成功" + SuccessNum + "个，失败" + FailNum + "个,失败的为（" + FailedUDIDS + "）！";
            }
            else
            {
                return "成功" + SuccessNum + "个，失败" + FailNum + "个！";
            }
        }
        catch (System.Exception ex)
        {
           return ex.Message;
        }
       
    }

    #endregion

    #region 执行发送SQL
    /// <summary>
    /// 执行发送SQL
    /// </summary>
    public static int ExecuteSql(string UDIDS, string Contents)
    {
        // Returns the affected row count from Run_SQL, or 0 if the insert throws, so SendMes
        // treats both a zero count and an error as a failure.
        try
        {
            string SqlStr = "INSERT INTO SendInfo(UDIDS,Contents)" +
                            "VALUES(@UDIDS,@Contents)";

            return SqlHelper.Run_SQL(SqlStr, SqlHelper.ConnStr, new MySQLParameter("@UDIDS", UDIDS), new MySQLParameter("@Contents", Contents));
        }
        catch (Exception)
        {

            return 0;
        }
    
    }
    #endregion

  

    #region 消息发送记录

    /// <summary>
    /// This handler and the ones below only write to the console. None of them changes the counts
    /// returned by SendMes.
    /// </summary>
    static void service_BadDeviceToken(object sender, BadDeviceTokenException ex)
    {
        Console.WriteLine("Bad Device Token: {0}", ex.Message);
    }

    static void service_Disconnected(object sender)
    {
        Console.WriteLine("Disconnected...");
    }

    static void service_Connected(object sender)
    {
        Console.WriteLine("Connected...");
    }

    static void service_Connecting(object sender)
    {
        Console.WriteLine("Connecting...");
    }

    static void service_NotificationTooLong(object sender, NotificationLengthException ex)
    {
        Console.WriteLine(String.Format("Notification Too Long: {0}", ex.Notification.ToString()));
    }

    static void service_NotificationSuccess(object sender, Notification notification)
    {
        Console.WriteLine(String.Format("Notification Success: {0}", notification.ToString()));
    }

    static void service_NotificationFailed(object sender, Notification notification)
    {
        Console.WriteLine(String.Format("Notification Failed: {0}", notification.ToString()));
    }

    static void service_Error(object sender, Exception ex)
    {
        Console.WriteLine(String.Format("Error: {0}", ex.Message));
    }

    #endregion

}
