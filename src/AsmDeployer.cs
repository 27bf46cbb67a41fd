/*
 * Deploys a .NET assembly into SQL Server and registers its stored procedures and functions as SQL
 * objects. Deploy first drops any server assembly of the same name, together with the objects
 * bound to it. It then sends CREATE ASSEMBLY carrying the file and its locally found dependencies
 * as hex literals. Finally it reflects over the loaded assembly and builds one CREATE PROCEDURE or
 * CREATE FUNCTION statement per attributed static method. All steps share one SqlConnection held
 * in a field: each step opens it if needed, and it stays open until RegisterCLRObjects closes it
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.IO;
using System.Globalization;
using Microsoft.SqlServer.Server;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess
{
  public class AsmDeployer
  {
    // ***************************** Types *****************************
    private class LogEmpty : DeployLogger
    {
      /// <summary>
      /// Shared do-nothing logger that Log hands out when no logger has been set, so logging calls
      /// never need a null check.
      /// </summary>
      public static LogEmpty Instance = new LogEmpty();

      #region DeployLogger Members

      public void LogOper(string a_strMessage)
      {
      }

      #endregion

      private LogEmpty()
      {
      }
    }

    /// <summary>
    /// Receives one text line per deploy step, such as each SQL statement just before it is
    /// executed.
    /// </summary>
    public interface DeployLogger
    {
      void LogOper(string a_strMessage);
    }

    // ***************************** Fields *****************************
    private Assembly m_asmPackage;
    /// <summary>
    /// The path the constructor checked; LoadAsmToServer reads the raw bytes of the main assembly
    /// from here.
    /// </summary>
    private string m_strAsmPath;
    /// <summary>
    /// Supplied by the caller; this class opens and closes it as needed but never disposes it.
    /// </summary>
    private SqlConnection m_sqlConn;

    // loger used to log oper in Deploy
    private DeployLogger m_logger;
    /// <summary>
    /// The getter falls back to LogEmpty.Instance, so assigning null turns logging off instead of
    /// causing null references.
    /// </summary>
    public DeployLogger Log { get { return m_logger == null ? LogEmpty.Instance : m_logger; } set { m_logger = value; } }

    // ***************************** Constructors/Static ctors *****************************
    // This dictionary allows to detect what CLR type is used - function vs proc
    static IDictionary<string, string> Sm_dicCLRTypes = new Dictionary<string, string>();
    static IDictionary<string, string> Sm_dicCLR2SQLMap = new Dictionary<string, string>();
    static AsmDeployer() 
    {
      // PC, FS and FT are the sys.objects type codes of CLR procedures, scalar functions and
      // table-valued functions. DeleteCLRObjects turns them into DROP PROCEDURE or DROP FUNCTION,
      // and any other code it finds throws KeyNotFoundException.
      Sm_dicCLRTypes["PC"] = "PROCEDURE";
      Sm_dicCLRTypes["FS"] = "FUNCTION";
      Sm_dicCLRTypes["FT"] = "FUNCTION";

      // Lookups use Type.Name, so SqlString matches by its short name alone; variable-length types
      // are declared with the fixed size 4000, and DECIMAL carries no precision or scale.
      Sm_dicCLR2SQLMap["SqlBytes"] = "VARBINARY(4000)";
      Sm_dicCLR2SQLMap["SqlBinary"] = "VARBINARY(4000)";
      Sm_dicCLR2SQLMap["SqlChars"] = "NVARCHAR(4000)";
      Sm_dicCLR2SQLMap["SqlString"] = "NVARCHAR(4000)";
      Sm_dicCLR2SQLMap["SqlGuid"] = "UNIQUEIDENTIFIER";
      Sm_dicCLR2SQLMap["SqlBoolean"] = "BIT";
      Sm_dicCLR2SQLMap["SqlByte"] = "TINYINT";
      Sm_dicCLR2SQLMap["SqlInt16"] = "SMALLINT";
      Sm_dicCLR2SQLMap["SqlInt32"] = "INT";
      Sm_dicCLR2SQLMap["SqlInt64"] = "BIGINT";
      Sm_dicCLR2SQLMap["SqlMoney"] = "MONEY";
      Sm_dicCLR2SQLMap["SqlDecimal"] = "DECIMAL";
      Sm_dicCLR2SQLMap["SqlSingle"] = "REAL";
      Sm_dicCLR2SQLMap["SqlDouble"] = "FLOAT";
      Sm_dicCLR2SQLMap["SqlDateTime"] = "DATETIME";
      Sm_dicCLR2SQLMap["SqlXml"] = "XML";
    }

    public AsmDeployer(string a_strAssemblyPath, SqlConnection a_oSqlConnection)
    {
      // Both arguments are checked before Assembly.LoadFile, so a missing file or connection fails
      // here rather than during Deploy.
      if (!File.Exists(a_strAssemblyPath))
        throw new Exception(string.Format(Resources.Brak_pliku_pakietu_0, a_strAssemblyPath));
      Exceptions.ThrowIfNull(a_oSqlConnection, Resources.BrakPolaczeniaDoBazyDanych);

      // Loading into the current process lets GetDependAsmNames and RegisterCLRObjects inspect its
      // references and types; GetName().Name is used as the server-side assembly name throughout.
      m_asmPackage = Assembly.LoadFile(a_strAssemblyPath);
      m_strAsmPath = a_strAssemblyPath; // will be used by LoadAsmToServer
      m_sqlConn = a_oSqlConnection;
    }

    // ***************************** Public methods *****************************

    public void Deploy(string a_strOwnerName, PERMISSION a_ePermission)
    {
      // The order matters: the old assembly and its objects must be gone before CREATE ASSEMBLY
      // can reuse the name, and procedures and functions can only be created once the assembly
      // exists. Exceptions from any step reach the caller unchanged, and steps already done are
      // not undone.
      try
      {
        DeleteOldPackage();
        LoadAsmToServer(a_strOwnerName, a_ePermission);
        RegisterCLRObjects();
      }
      catch (Exception)
      {
        throw;
      }
    }

    // ***************************** Private methods *****************************

    /// <summary>
    /// Loads all used assemblies into SQL server
    /// </summary>
    private void LoadAsmToServer(string a_strOwnerName, PERMISSION a_ePermission)
    {
      // Dependencies go into the same CREATE ASSEMBLY statement as further binaries after the main
      // one, so the server receives them in one command.
      IList<string> lstDepends = GetDependAsmNames();
      // Example: a main file holding the bytes 0x0A and 0xFF plus one dependency gives a FROM list
      // of "0x0AFF, 0x…", with the dependency's hex after the comma.
      StringBuilder sbCmd = new StringBuilder(GetAssemblyBits(m_strAsmPath));

      foreach (string strDependAsmName in lstDepends)
      {
        sbCmd.AppendFormat(", {0}", LoadNGetAssemblyBits(strDependAsmName));
      }

      // Closing brackets are doubled for the bracketed identifier, so owner a]b becomes "
      // AUTHORIZATION [a]]b] "; a null or empty owner leaves the clause out.
      string strOwner = string.IsNullOrEmpty(a_strOwnerName) ? string.Empty : 
        string.Format(" AUTHORIZATION [{0}] ", a_strOwnerName.Replace("]", "]]"));

      // The permission set is the PERMISSION member name written as is, so those members must be
      // spelled as SQL Server permission set keywords.
      SqlCommand cmdLoadAsm = new SqlCommand(
        string.Format("CREATE ASSEMBLY [{0}] {1} FROM {2} WITH PERMISSION_SET = {3}", 
        m_asmPackage.GetName().Name, strOwner, sbCmd, Enum.GetName(typeof(PERMISSION), a_ePermission)), m_sqlConn);
      
      OpenDbConnection();
      
      // sbCmd.Length counts characters of the hex list: two per byte plus the "0x" prefixes and
      // separators.
      Log.LogOper("CREATE ASSEMBLY " + m_asmPackage.GetName().Name + " - " + sbCmd.Length.ToString() + " bytes");
      cmdLoadAsm.ExecuteNonQuery();
    }

    private IList<string> GetDependAsmNames()
    {
      // Only references whose .dll lies beside the assembly running this code are sent; references
      // without such a file are left out.
      string strCurrAsmPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      AssemblyName[] names = m_asmPackage.GetReferencedAssemblies();
      IList<string> lstAsmPathInCurrAsm = new List<string>();

      foreach (AssemblyName name in names)
      {
        // The check uses the simple name plus ".dll", so a reference present only as an .exe is
        // not included.
        if (File.Exists(Path.Combine(strCurrAsmPath, name.Name + ".dll")))
        {
          lstAsmPathInCurrAsm.Add(name.Name);
        }
      }

      return lstAsmPathInCurrAsm;
    }

    /// <summary>
    /// Registers assembly objects which are stored procedures and functions
    /// </summary>
    private void RegisterCLRObjects()
    {
      IList<String> lstQueries = new List<string>();
      String strCurrQuery = null;
      // Every public method of every type in the assembly is tried; BuildCreateQuery returns null
      // for those that are not static or carry neither attribute.
      foreach (Type typeClass in m_asmPackage.GetTypes())
      {
        foreach (MethodInfo method in typeClass.GetMethods())
        {
          strCurrQuery = BuildCreateQuery(method);
          if (strCurrQuery != null)
            lstQueries.Add(strCurrQuery);
        }
      }

      // All statements are built before the connection is used, so a reflection or type-mapping
      // error stops registration before any object is created.
      OpenDbConnection();
      foreach (String strQuery in lstQueries)
      {
        SqlCommand cmdCreateObject = new SqlCommand(strQuery, m_sqlConn);
        Log.LogOper("SQL: " + strQuery);
        cmdCreateObject.ExecuteNonQuery();
        cmdCreateObject.Dispose();
      }
      // Only this final step closes the shared connection that DeleteOldPackage and
      // LoadAsmToServer left open.
      CloseDbConnection();
    }

    private void DeleteCLRObjects()
    {
      // Gets object defined in given assembly
      string strCmd = @"SELECT asmmod.assembly_method, ob.type, ob.[name] FROM sys.assembly_modules asmmod " +
        "JOIN sys.assemblies asm ON asmmod.assembly_id = asm.assembly_id AND asm.[name] = @name " +
        "JOIN sys.objects ob ON ob.[object_id] = asmmod.[object_id]";

      IList<string> lstCommands = new List<string>();
      SqlCommand cmdGetObjects = new SqlCommand(strCmd, m_sqlConn);
      // The assembly name is passed as a parameter rather than placed in the query text.
      cmdGetObjects.Parameters.AddWithValue("@name", m_asmPackage.GetName().Name);

      OpenDbConnection();
      // The reader is read to the end and closed before any DROP runs, because without MARS a
      // connection cannot execute another command while a reader is open on it.
      SqlDataReader dr = cmdGetObjects.ExecuteReader();
      // Example: a row with type FS and name Calc becomes "DROP FUNCTION [Calc]".
      while (dr.Read())
      {
        // Build names to be dropped
        lstCommands.Add(string.Format("DROP {0} [{1}]", Sm_dicCLRTypes[dr["type"].ToString()], dr["name"]));
      }
      if (dr != null && !dr.IsClosed)
        dr.Close();

      // Drop found objects
      foreach (string strCommand in lstCommands)
      {
        Log.LogOper("SQL: " + strCommand);
        SqlCommand cmdDrop = new SqlCommand(strCommand, m_sqlConn);
        cmdDrop.ExecuteNonQuery();
        cmdDrop.Dispose();
      }
    }

    private void DeleteOldPackage()
    {
      // Should not happen, but can do this check
      if (!CheckIfExists())
      {
        // When no assembly of that name exists, nothing is dropped and Deploy goes straight on to
        // create it.
        Log.LogOper(Resources.Nie_znaleziono_pakietu_nie_usu);
        return;
      }

      // Objects are dropped before the assembly because SQL Server refuses to drop an assembly
      // that procedures or functions still reference.
      DeleteCLRObjects();
      DeleteCLRAssembly();
    }

    private void DeleteCLRAssembly()
    {
      // Uses the same name that CREATE ASSEMBLY uses, so this removes the copy a previous deploy
      // created.
      String strDropAsm = string.Format("DROP ASSEMBLY [{0}]", m_asmPackage.GetName().Name);
      SqlCommand cmdDropAsm = new SqlCommand(strDropAsm, m_sqlConn);

      OpenDbConnection();
      Log.LogOper("SQL: " + strDropAsm);
      cmdDropAsm.ExecuteNonQuery();
    }

    private bool CheckIfExists()
    {
      SqlCommand cmdExists = new SqlCommand(
        "SELECT COUNT(*) FROM sys.assemblies WHERE [name] = @name",
        m_sqlConn);
      cmdExists.Parameters.AddWithValue("@name", m_asmPackage.GetName().Name);
      OpenDbConnection();
      // Any count above zero means the name is already taken on the server.
      return Convert.ToInt32(cmdExists.ExecuteScalar()) > 0;
    }

    private string LoadNGetAssemblyBits(String a_strAsmName)
    {
      // Assembly.Load resolves the simple name through the normal load rules, and the bits are
      // read from wherever that copy was loaded.
      Assembly asm = Assembly.Load(a_strAsmName);

      return GetAssemblyBits(asm.Location);
    }

    private string GetAssemblyBits(String a_strAsmPath)
    {
      // Builds a T-SQL binary literal: "0x" followed by two uppercase hex digits per byte, read
      // one byte at a time until ReadByte returns -1. An empty file gives just "0x".
      StringBuilder asmBits = new StringBuilder();
      asmBits.Append("0x");

      using (FileStream s = new FileStream(a_strAsmPath, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        int nValue = s.ReadByte();
        while (nValue > -1)
        {
          asmBits.Append(nValue.ToString("X2", CultureInfo.InvariantCulture));
          nValue = s.ReadByte();
        }
      }

      return asmBits.ToString();
    }

    private void OpenDbConnection()
    {
      // Every step calls this first, so the connection is open regardless of which step runs
      // before it.
      if (m_sqlConn != null && m_sqlConn.State != ConnectionState.Open)
        m_sqlConn.Open();
    }

    private void CloseDbConnection()
    {
      if (m_sqlConn != null && m_sqlConn.State != ConnectionState.Closed)
        m_sqlConn.Close();
    }

    /// <summary>
    /// Builds and returns query used to create CLR object in SQL server
    /// </summary>
    /// <param name="a_miMethod">Method to look up and built query for</param>
    /// <returns>Query to use to create object in SQL server</returns>
    private string BuildCreateQuery(MethodInfo a_miMethod)
    {
      // The first procedure or function attribute found is used; a static method carrying
      // neither is skipped.
      if (!a_miMethod.IsStatic)
        return null;
      object[] arrAttribs = a_miMethod.GetCustomAttributes(true);
      if (arrAttribs.Length == 0)
        return null;
      object objAttrib = Array.Find<object>(arrAttribs, delegate(object a_objAttrib) { return a_objAttrib is SqlProcedureAttribute || a_objAttrib is SqlFunctionAttribute; });
      if (objAttrib == null)
        return null;

      // Example: a static Add(SqlInt32 a, SqlInt32 b) in class Ns.Calc with an unnamed SqlFunction
      // attribute gives "CREATE FUNCTION Add(@a INT, @b INT)RETURNS INT WITH EXECUTE AS CALLER AS
      // EXTERNAL NAME [Asm].[Ns.Calc].Add", where Asm is the assembly name.
      StringBuilder sbCommand = new StringBuilder("CREATE");

      if (objAttrib is SqlProcedureAttribute)
      {
        SqlProcedureAttribute sqlProcAttrib = objAttrib as SqlProcedureAttribute;

        sbCommand.AppendFormat(" PROCEDURE {0}", BuildName(sqlProcAttrib.Name, a_miMethod.Name));
        // A procedure with no parameters gets nothing after its name, while a function gets "()"
        // because a function needs a parameter list even when it is empty.
        sbCommand.Append(BuildParamsList(a_miMethod.GetParameters(), string.Empty));
      }
      else if (objAttrib is SqlFunctionAttribute)
      {
        SqlFunctionAttribute sqlFuncAttrib = objAttrib as SqlFunctionAttribute;

        sbCommand.AppendFormat(" FUNCTION {0}", BuildName(sqlFuncAttrib.Name, a_miMethod.Name));
        sbCommand.Append(BuildParamsList(a_miMethod.GetParameters(), "()"));
        sbCommand.Append(BuildReturnValue(a_miMethod.ReturnType, sqlFuncAttrib));
        sbCommand.Append(" WITH EXECUTE AS CALLER");
      }
      else
        throw new NotImplementedException(Resources.AktualnieDostepneJestTylko);

      sbCommand.AppendFormat(" AS EXTERNAL NAME [{0}].[{1}].{2}", m_asmPackage.GetName().Name,
        a_miMethod.DeclaringType.FullName, a_miMethod.Name);


      return sbCommand.ToString();
    }

    private string BuildName(String a_strName, String a_strAltName)
    {
      // The attribute's Name wins when it is set; a null or empty Name falls back to the CLR
      // method name.
      if (string.IsNullOrEmpty(a_strName))
        return a_strAltName;
      return a_strName;
    }

    /// <summary>
    /// Creates list of params used in procedure
    /// If list is empty, a_strDefault is returned
    /// </summary>
    /// <param name="a_arrParams">Params of a MethodInfo</param>
    /// <param name="a_strDefault">Default value if a_arrParams are empty</param>
    /// <returns>List of parameters or a_strDefault if a_arrParams are empty</returns>
    private string BuildParamsList(ParameterInfo[] a_arrParams, string a_strDefault)
    {
      if (a_arrParams == null || a_arrParams.Length == 0) // No parameters
        return a_strDefault;

      bool blnFirst = true;
      string strSQLParam = null;
      StringBuilder sbParams = new StringBuilder("(");
      foreach (ParameterInfo param in a_arrParams)
      {
        // Lookup is by the short type name, so a parameter type missing from the map, including a
        // by-ref type whose Name ends in "&", throws KeyNotFoundException.
        strSQLParam = Sm_dicCLR2SQLMap[param.ParameterType.Name];
        if (!blnFirst)
          sbParams.AppendFormat(", ");
        sbParams.AppendFormat("@{0} {1}", param.Name, strSQLParam);
        blnFirst = false;
      }
      sbParams.Append(")");

      return sbParams.ToString();
    }

    private string BuildReturnValue(Type a_teRetType, SqlFunctionAttribute a_sqlFuncAttrib)
    {
      // Without a TableDefinition the function is scalar and typed from the CLR return type;
      // otherwise the definition text is copied into RETURNS TABLE (…), e.g. "Id INT, Name
      // NVARCHAR(50)".
      if (String.IsNullOrEmpty(a_sqlFuncAttrib.TableDefinition))
        return string.Format("RETURNS {0}", Sm_dicCLR2SQLMap[a_teRetType.Name]);
      return string.Format("RETURNS TABLE ({0})", a_sqlFuncAttrib.TableDefinition);
    }
  }
}
