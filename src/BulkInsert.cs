/*
 * Loads a delimited text file into a SQL Server table with a BULK INSERT statement driven by a
 * non-XML format file generated for each run. Run and RunExc read the table's columns with a
 * zero-row query, read the file's first line to count its fields, and write the .fmt file beside
 * the data file. They then execute a BULK INSERT that names the data, format and error files under
 * the network directory, which must show the server the same folder. The format file maps each
 * file field to a table column by position, by header text, or through UserColumnMapping, and
 * skips unmapped fields. Run reports failure through ExceptionOccured, while RunExc lets the
 * exception propagate.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess
{
  /// <summary>
  /// This class implements access to MSSQL BCP functionalities
  /// </summary>
  public class BulkInsert : IDisposable
  {
    // ***************************** Fields *****************************
    
    private const int HOST_FIELD_DATA_LENGTH = 2000;

    /// <summary>
    /// Holds the connection; the constructor opens it and Dispose disposes this object.
    /// </summary>
    private ClientParams m_cp;
    /// <summary>
    /// -1 means not set: PrepareBulkInsertCmd leaves out BATCHSIZE, ROWS_PER_BATCH, MAXERRORS,
    /// FIRSTROW and LASTROW while their value is negative.
    /// </summary>
    private int m_nBatchSize = -1;
    private string m_strFormatFile;
    private string m_strErrorFile;
    private bool m_bKeepNulls = true;
    /// <summary>
    /// Unlike the other numeric options, KILOBYTES_PER_BATCH is left out only when the value is
    /// exactly -1.
    /// </summary>
    private int m_nKiloBytesPerBatch = -1;
    private int m_nRowsPerBatch = -1;
    private bool m_bTabLock = false;
    private string m_strNetworkDirectory;
    private bool m_bKeepIdentity;
    /// <summary>
    /// Used both as the CODEPAGE option and, when numeric, to choose the encoding for reading the
    /// header line.
    /// </summary>
    private string m_strCodePage = "1250";
    private bool m_bCheckConstraint; 
    private int m_nMaxErrors = -1;
    private int m_nFirstRow = -1;
    private int m_nLastRow = -1;
    /// <summary>
    /// Goes only into ROWTERMINATOR; the format file always ends the last field with \r\n whatever
    /// this value is.
    /// </summary>
    private string m_strRowTerminator = "\r\n";
    private string m_strFieldTerminator = "\t";
    private bool m_bFirstRowHasColumnName;
    private bool m_bFireTriggers;
    /// <summary>
    /// Keys are field positions (int) in positional mode or header texts in header mode; values are
    /// table column names.
    /// </summary>
    private IDictionary m_dicUserColumnMapping;
    /// <summary>
    /// Maps column ordinal (0-based int key) to column name and is refilled by ReadDBSchema on
    /// every run; IndexOfValue on it yields the ordinal written into the format file.
    /// </summary>
    private IDictionary m_dicDBColumnMapping;
    private IDictionary m_dicDBColumnAllowNull;
    /// <summary>
    /// Number of leading header fields to drop before the fields are counted.
    /// </summary>
    private int m_nCountOfColumnsToMissInHeader;
    private bool m_bCreateErrorFile = true;
    private string m_strExceptionOccured;
    private DBClassFactory m_dbFactory;
    /// <summary>
    /// The data file's directory as the client sees it; the format file is written here, while the
    /// command refers to it under m_strNetworkDirectory.
    /// </summary>
    private string m_strLocalDir;

    //****************************** Properties ***************************

    public bool CreateErrorFile
    {
      set { m_bCreateErrorFile = value; }
      get { return m_bCreateErrorFile; }
    }

    public int BatchSize
    {
      set { m_nBatchSize = value; }
      get { return m_nBatchSize; }
    }

    public int RowsPerBatch
    {
      set { m_nRowsPerBatch = value; }
      get { return m_nRowsPerBatch; }
    }

    public int KiloBytesPerBatch
    {
      set { m_nKiloBytesPerBatch = value; }
      get { return m_nKiloBytesPerBatch; }
    }

    public int FirstRow
    {
      set { m_nFirstRow = value; }
      get { return m_nFirstRow; }
    }

    public int LastRow
    {
      set { m_nLastRow = value; }
      get { return m_nLastRow; }
    }

    public int MaxErrors
    {
      set { m_nMaxErrors = value; }
      get { return m_nMaxErrors; }
    }

    /// <summary>
    /// Must not exceed the number of fields in the header line, or ReadFirstRow computes a negative
    /// array length and throws.
    /// </summary>
    public int CountOfColumnsToMissInHeader
    {
      set { m_nCountOfColumnsToMissInHeader = value; }
      get { return m_nCountOfColumnsToMissInHeader; }
    }

    public string CodePage
    {
      set { m_strCodePage = value; }
      get { return m_strCodePage; }
    }

    /// <summary>
    /// Run and RunExc replace this value with their own a_strFieldTerminator argument.
    /// </summary>
    public string FieldTerminator
    {
      set { m_strFieldTerminator = value; }
      get { return m_strFieldTerminator; }
    }
    
    public string RowTerminator
    {
      set { m_strRowTerminator = value; }
      get { return m_strRowTerminator; }
    }

    public bool TabLock
    {
      set { m_bTabLock = value; }
      get { return m_bTabLock; }
    }

    public bool KeepNulls
    {
      set { m_bKeepNulls = value; }
      get { return m_bKeepNulls; }
    }

    public bool KeepIdentity
    {
      set { m_bKeepIdentity = value; }
      get { return m_bKeepIdentity; }
    }

    /// <summary>
    /// Makes CreateFormatFile match header texts against column names instead of mapping fields by
    /// position.
    /// </summary>
    public bool FirstRowHasColumnName
    {
      set { m_bFirstRowHasColumnName = value; }
      get { return m_bFirstRowHasColumnName; }
    }

    public bool CheckConstraint
    {
      set { m_bCheckConstraint = value; }
      get { return m_bCheckConstraint; }
    }

    public bool FireTriggers
    {
      set { m_bFireTriggers = value; }
      get { return m_bFireTriggers; }
    }

    public IDictionary UserColumnMapping
    {
      set { m_dicUserColumnMapping = value; }
      get 
      {
        // Created on first read so callers can add entries directly; an empty mapping is treated
        // the same as none.
        if (m_dicUserColumnMapping == null)
          m_dicUserColumnMapping = new SortedList();
        return m_dicUserColumnMapping; 
      }
    }

    /// <summary>
    /// Holds the command text plus exception details from the last failed Run; it is null after a
    /// successful execution.
    /// </summary>
    public string ExceptionOccured
    {
      get { return m_strExceptionOccured; }
    }

    // ***************************** Constructor *****************************

    public BulkInsert(ClientParams a_cp)
    {
      m_cp = a_cp;
      // Makes sure the connection exists and is open before any run, so opening failures surface
      // from the constructor.
      InitConnection();
    }

    // ***************************** Public methods *****************************

    public bool Run(string a_strTableName, string a_strNetworkDirectory, string a_strFileName, string a_strFieldTerminator)
    {
      // Each call redoes the whole setup, so the schema, format file and error file paths always
      // match the current table and file.
      m_strNetworkDirectory = a_strNetworkDirectory;
      m_strFieldTerminator = a_strFieldTerminator;
      m_strLocalDir = Path.GetDirectoryName(a_strFileName);
      m_dbFactory = DBObjects.CreateDBFactory(m_cp);

      // Must run after the factory is created, because ReadDBSchema queries through it, and before
      // PrepareBulkInsertCmd, which reads the format and error file paths set here.
      BulkInsertSettings(a_strTableName, a_strFileName);
      using (IDbCommand command = m_dbFactory.GetDBCommand(m_cp))
      {
        command.CommandText = PrepareBulkInsertCmd(a_strTableName, a_strFileName, a_strFieldTerminator);
        // 24 * 60 * 60 = 86400 seconds.
        command.CommandTimeout = 24 * 60 * 60; // a day
        try
        {
          // Cleared first so text left from an earlier failed run is not taken for this one.
          m_strExceptionOccured = null;
          command.ExecuteNonQuery();
          return true;
        }
        catch (Exception e)
        {
          // The statement text is kept with the error to show which options were sent; returning
          // false tells the caller to read ExceptionOccured.
          m_strExceptionOccured = command.CommandText + "\n" + e.ToString();
          return false;
        }
      }
    }

    public void RunExc(string a_strTableName, string a_strNetworkDirectory, string a_strFileName, string a_strFieldTerminator)
    {
      m_strNetworkDirectory = a_strNetworkDirectory;
      m_strFieldTerminator = a_strFieldTerminator;
      m_strLocalDir = Path.GetDirectoryName(a_strFileName);
      m_dbFactory = DBObjects.CreateDBFactory(m_cp);

      BulkInsertSettings(a_strTableName, a_strFileName);
      using (IDbCommand command = m_dbFactory.GetDBCommand(m_cp))
      {
        command.CommandText = PrepareBulkInsertCmd(a_strTableName, a_strFileName, a_strFieldTerminator);
        command.CommandTimeout = 24 * 60 * 60; // a day
        m_strExceptionOccured = null;
        // Same as Run, except that an exception from ExecuteNonQuery reaches the caller and
        // ExceptionOccured stays null.
        command.ExecuteNonQuery();
      }
    }

    // ***************************** Private methods *****************************

    private void BulkInsertSettings(string a_strTableName, string a_strFileName)
    {
      // ReadDBSchema must come first, since CreateFormatFile looks up column names in the mapping
      // it fills.
      ReadDBSchema(a_strTableName);
      CreateFormatFile(a_strFileName);

      // Uses the same file name the local format file was written under, so the server finds it
      // only if the network directory shows the local directory.
      m_strFormatFile = Path.Combine(m_strNetworkDirectory, Path.GetFileNameWithoutExtension(a_strFileName) + ".fmt");

      if (CreateErrorFile)
      {	
        m_strErrorFile = Path.Combine(m_strNetworkDirectory, Path.GetFileNameWithoutExtension(a_strFileName) + ".err");
        // Old error files are removed because BULK INSERT fails when its ERRORFILE already exists,
        // and it also writes a companion file named with .Error.Txt appended. Deletion errors are
        // ignored, leaving any clash for BULK INSERT to report.
        if (File.Exists(m_strErrorFile))
        {
          try
          {
            File.Delete(m_strErrorFile);
          }
          catch
          {
          }
        }
        if (File.Exists(string.Format("{0}.Error.Txt", m_strErrorFile)))
        {
          try
          {
            File.Delete(string.Format("{0}.Error.Txt", m_strErrorFile));
          }
          catch
          {
          }
        }
      }
    }

    private void ReadDBSchema(string a_strTableName)
    {
      m_dicDBColumnMapping = new SortedList();
      m_dicDBColumnAllowNull = new SortedList();

      using (IDbCommand command = m_dbFactory.GetDBCommand(m_cp))
      {
        // TOP 0 returns no rows but still yields the column schema; a closing bracket in the table
        // name is doubled for the bracketed identifier.
        command.CommandText = string.Format("SELECT TOP 0 * FROM [{0}]", a_strTableName.Replace("]", "]]"));
        using (IDataReader dr = command.ExecuteReader())
        {
          int nIndex = 0;

          foreach (DataRow row in dr.GetSchemaTable().Rows)
          {
            // ItemArray[0] is the ColumnName entry of the schema table; keys run 0, 1, 2…, so the
            // SortedList order is the table's column order.
            m_dicDBColumnMapping.Add(nIndex, row.ItemArray[0]);
            m_dicDBColumnAllowNull.Add(nIndex, row.ItemArray[13]);
            nIndex += 1;
          }
        }
      }
    }

    private void CreateFormatFile(string a_strFileName)
    {
      using (StreamWriter sw = new StreamWriter(Path.Combine(m_strLocalDir, Path.GetFileNameWithoutExtension(a_strFileName) + ".fmt")))
      {
        // "8.0" is the format file version line, followed by the number of field lines.
        sw.Write("8.0\r\n");

        string a_strHostFieldDataLength;
        string a_strFieldTerminatorLocal;
        string a_strColumnIndex;
        string a_strColumnName;

        // The header is split here, before SetFieldTerminator rewrites m_strFieldTerminator into
        // escape text, because ReadFirstRow needs the raw single character.
        string[] columnsName = ReadFirstRow(a_strFileName);

        sw.Write(columnsName.Length.ToString()+"\r\n");
        // The format file stores terminators as escape text, so a tab becomes the two characters
        // backslash and t.
        SetFieldTerminator();
        // Header mode: each header text picks its column, either by equalling a table column name
        // or, when a user mapping exists, through that mapping keyed by header text.
        if (m_bFirstRowHasColumnName)
        {
          for (int i = 0; i < columnsName.Length; i++) 
          {
            GetHeaderFormatParameter(columnsName[i],
              out a_strHostFieldDataLength,
              out a_strFieldTerminatorLocal,
              out a_strColumnIndex,
              out a_strColumnName);
            // Every field but the last is ended by the field terminator; the last gets \r\n as the
            // end of the row.
            if (i != columnsName.Length - 1)
              sw.Write(GetFormatLine(i, a_strHostFieldDataLength, a_strFieldTerminatorLocal, a_strColumnIndex, a_strColumnName));
            else
              sw.Write(GetFormatLine(i, a_strHostFieldDataLength, "\\r\\n", a_strColumnIndex, a_strColumnName));
          }
          return;
        }

        // Positional mode: without a user mapping, a temporary one maps field i to table column i;
        // the finally block swaps the caller's mapping back, so the temporary one does not outlive
        // this run.
        IDictionary dicSavedMapping = m_dicUserColumnMapping;
        if (m_dicUserColumnMapping == null || m_dicUserColumnMapping.Count == 0)
        {
          m_dicUserColumnMapping = CreateUserDictionary(columnsName);
        }

        try
        {
          for (int i = 0; i < columnsName.Length; i++)
          {
            GetFormatParameter(i,
              out a_strHostFieldDataLength,
              out a_strFieldTerminatorLocal,
              out a_strColumnIndex,
              out a_strColumnName);

            if (i != columnsName.Length - 1)
              sw.Write(GetFormatLine(i, a_strHostFieldDataLength, a_strFieldTerminatorLocal, a_strColumnIndex, a_strColumnName));
            else
              sw.Write(GetFormatLine(i, a_strHostFieldDataLength, "\\r\\n", a_strColumnIndex, a_strColumnName));
          }
        }
        finally
        {
          m_dicUserColumnMapping = dicSavedMapping;
        }
      }
    }

    /// <summary>
    /// Example: a file of four fields against a table with columns A, B and C gives {0:A, 1:B,
    /// 2:C}; field 3 has no entry and is later written as a skipped ExtraField.
    /// </summary>
    private IDictionary CreateUserDictionary(string[] a_arrColumnNames)
    {
      IDictionary userColumnMapping = new SortedList();

      for (int i = 0; i < a_arrColumnNames.Length; i++)
      {
        if (i < m_dicDBColumnMapping.Count)
        {
          userColumnMapping.Add(i, m_dicDBColumnMapping[i]);
        }
      }

      return userColumnMapping;
    }

    private string GetFormatLine(int a_nLineIndex,
      string a_strHostFieldDataLength,
      string a_strFieldTerminator,
      string a_strColumnIndex,
      string a_strColumnName)
    {
      // Writes one format line: field number, SQLCHAR, prefix length 0, field length, terminator,
      // table column order, column name, and an empty collation. For example, field 0 mapped to
      // the second column Name with a tab terminator gives 1, SQLCHAR, 0, 2000, "\t", 2, Name, ""
      // separated by tabs.
      return String.Format("{0}\tSQLCHAR\t0\t{1}\t\"{2}\"\t\t{3}\t{4}\t\"\"\r\n",
        1 + a_nLineIndex,
        a_strHostFieldDataLength,
        a_strFieldTerminator,
        a_strColumnIndex,
        a_strColumnName);
    }

    private void GetFormatParameter(int a_nIndex,
      out string a_strHostFieldDataLength,
      out string a_strFieldTerminator,
      out string a_strColumnIndex,
      out string a_strColumnName)
    {
      // A mapped name must be a table column, or the exception names it; a position without an
      // entry gets column order 0 and length 0, which makes BULK INSERT skip that field.
      if (m_dicUserColumnMapping.Contains(a_nIndex))
      {
        if (((SortedList)m_dicDBColumnMapping).ContainsValue(m_dicUserColumnMapping[a_nIndex]))
        {
          a_strHostFieldDataLength = HOST_FIELD_DATA_LENGTH.ToString();
          a_strFieldTerminator = m_strFieldTerminator;
          // IndexOfValue gives the 0-based ordinal, and adding 1 gives the 1-based column order
          // the format file uses; Price as the third column gives "3".
          a_strColumnIndex = (1 + ((SortedList)m_dicDBColumnMapping).IndexOfValue(m_dicUserColumnMapping[a_nIndex])).ToString();
          a_strColumnName = m_dicUserColumnMapping[a_nIndex].ToString();
        }
        else
        {
          throw new Exception(string.Format(Resources.KolumnaONazwie0NieWystepu, m_dicUserColumnMapping[a_nIndex]));
        }
      }
      else
      {
        a_strHostFieldDataLength = "0";
        a_strFieldTerminator = m_strFieldTerminator;
        a_strColumnIndex = "0";
        a_strColumnName = "ExtraField";
      }
    }

    private void GetHeaderFormatParameter(string a_strValue,
      out string a_strHostFieldDataLength,
      out string a_strFieldTerminator,
      out string a_strColumnIndex,
      out string a_strColumnName)
    {
      // Without a mapping, an empty header text becomes a skipped ExtraField and any other text
      // must equal a table column name. With a mapping, header texts missing from it are skipped
      // and mapped names must be table columns. Skipped fields here keep length 2000, unlike in
      // positional mode.
      if (m_dicUserColumnMapping == null || m_dicUserColumnMapping.Count == 0)
      {
        if (a_strValue == string.Empty)
        {
          a_strHostFieldDataLength = HOST_FIELD_DATA_LENGTH.ToString();
          a_strFieldTerminator = m_strFieldTerminator;
          a_strColumnIndex = "0";
          a_strColumnName = "ExtraField";
        }
        else
        {
          if (((SortedList)m_dicDBColumnMapping).ContainsValue(a_strValue))
          {
            a_strHostFieldDataLength = HOST_FIELD_DATA_LENGTH.ToString();
            a_strFieldTerminator = m_strFieldTerminator;
            a_strColumnIndex = (1 + ((SortedList)m_dicDBColumnMapping).IndexOfValue(a_strValue)).ToString();
            a_strColumnName = a_strValue;
          }
          else
          {
            throw new Exception(string.Format(Resources.KolumnaONazwie0NieWystepu, a_strValue));
          }
        }
      }
      else 
      {
        if (m_dicUserColumnMapping.Contains(a_strValue))
        {
          if (((SortedList)m_dicDBColumnMapping).ContainsValue(m_dicUserColumnMapping[a_strValue]))
          {
            a_strHostFieldDataLength = HOST_FIELD_DATA_LENGTH.ToString();
            a_strFieldTerminator = m_strFieldTerminator;
            a_strColumnIndex = (1 + ((SortedList)m_dicDBColumnMapping).IndexOfValue(m_dicUserColumnMapping[a_strValue])).ToString();
            a_strColumnName = m_dicUserColumnMapping[a_strValue].ToString();
          }
          else
          {
            throw new Exception(string.Format(Resources.KolumnaONazwie0NieWystepu, m_dicUserColumnMapping[a_strValue]));
          }
        }
        else
        {
          a_strHostFieldDataLength = HOST_FIELD_DATA_LENGTH.ToString();
          a_strFieldTerminator = m_strFieldTerminator;
          a_strColumnIndex = "0";
          a_strColumnName = "ExtraField";
        }
      }
    }

    private string[] ReadFirstRow(string a_strFileName)
    {
      string[] ret;
      int nCodePage;
      // A numeric CodePage such as the default "1250" selects that code page; a null or
      // non-numeric value falls back to Encoding.Default.
      Encoding enc = (m_strCodePage != null && int.TryParse(m_strCodePage, out nCodePage)) ? Encoding.GetEncoding(nCodePage) : Encoding.Default;
      using (StreamReader sr = new StreamReader(a_strFileName, enc))
      {
        string header = sr.ReadLine();
        // char.Parse accepts only a single character, so a multi-character field terminator throws
        // FormatException; an empty file yields no fields.
        string[] temp = (header == null) ? new string[0] : header.Split(char.Parse(m_strFieldTerminator));
        // Example: header "x<tab>y<tab>z" with one column to miss gives {"y", "z"}, so the format
        // file declares two fields.
        ret = new string[temp.Length - m_nCountOfColumnsToMissInHeader];
        Array.Copy(temp, m_nCountOfColumnsToMissInHeader, ret, 0, temp.Length - m_nCountOfColumnsToMissInHeader);
      }
      return ret;
    }

    private void InitConnection()
    {
      // Reads ClientParams' connection field directly; when it is null, a new connection from
      // DBObjects.NewConnection is set before opening.
      if (m_cp.m_dbConnection == null)
        m_cp.SetConnection(DBObjects.NewConnection(m_cp, new object()));

      if (m_cp.m_dbConnection.State != ConnectionState.Open)
        m_cp.m_dbConnection.Open();
    }

    private string PrepareBulkInsertCmd(string a_strTableName, string a_strFileName, string a_strFieldTerminator)
    {
      StringBuilder strCmd = new StringBuilder();
      // Closing brackets in the table name and quotes in paths are doubled for their literals; the
      // data file is named under the network directory, not under a_strFileName's own directory.
      strCmd.AppendFormat("BULK INSERT [{0}] FROM '{1}' WITH(", a_strTableName.Replace("]", "]]"), Path.Combine(m_strNetworkDirectory, Path.GetFileName(a_strFileName)).Replace("'", "''"));
      // Takes the a_strFieldTerminator argument as given, not the escape text SetFieldTerminator
      // wrote into m_strFieldTerminator.
      strCmd.AppendFormat("FIELDTERMINATOR = '{0}'", a_strFieldTerminator == null ? null : a_strFieldTerminator.Replace("'", "''"));
      if (m_strRowTerminator != null)
        strCmd.AppendFormat(", ROWTERMINATOR = '{0}'", m_strRowTerminator.Replace("'", "''"));
      if (m_strCodePage != null)
        strCmd.AppendFormat(", CODEPAGE = '{0}'", m_strCodePage.Replace("'", "''"));
      if (m_strFormatFile != null)
        strCmd.AppendFormat(", FORMATFILE = '{0}'", m_strFormatFile.Replace("'", "''"));
      if (m_nBatchSize >= 0)
        strCmd.AppendFormat(", BATCHSIZE = {0}", m_nBatchSize);
      if (m_bCreateErrorFile) 
        strCmd.AppendFormat(", ERRORFILE = '{0}'", m_strErrorFile == null ? null : m_strErrorFile.Replace("'", "''"));
      if (m_nRowsPerBatch >= 0)
        strCmd.AppendFormat(", ROWS_PER_BATCH = {0}", m_nRowsPerBatch);
      if (m_nMaxErrors >= 0)
        strCmd.AppendFormat(", MAXERRORS = {0}", m_nMaxErrors);
      if (m_nFirstRow >= 0)
        strCmd.AppendFormat(", FIRSTROW = {0}", m_nFirstRow);
      if (m_nLastRow >= 0)
        strCmd.AppendFormat(", LASTROW = {0}", m_nLastRow);
      if (m_nKiloBytesPerBatch != -1)
        strCmd.AppendFormat(", KILOBYTES_PER_BATCH = {0}", m_nKiloBytesPerBatch);
      if (m_bFireTriggers)
        strCmd.Append(", FIRE_TRIGGERS");
      if (m_bCheckConstraint)
        strCmd.Append(", CHECK_CONSTRAINTS");
      if (m_bKeepIdentity)
        strCmd.Append(", KEEPIDENTITY");
      if (m_bKeepNulls)
        strCmd.Append(", KEEPNULLS");
      if (m_bTabLock)
        strCmd.Append(", TABLOCK");
      // With the defaults the statement reads BULK INSERT [T] FROM 'N\data.txt'
      // WITH(FIELDTERMINATOR = '<tab>', ROWTERMINATOR = '<CR><LF>', CODEPAGE = '1250', FORMATFILE
      // = 'N\data.fmt', ERRORFILE = 'N\data.err', KEEPNULLS), where N is the network directory.
      strCmd.Append(")");
      return strCmd.ToString();
    }

    private void SetFieldTerminator()
    {
      // Rewrites control characters into the escape text the format file expects; it changes the
      // field in place, so it has to run after ReadFirstRow has split the header.
      m_strFieldTerminator = m_strFieldTerminator.Replace("\t", "\\t");
      m_strFieldTerminator = m_strFieldTerminator.Replace("\n", "\\n");
      m_strFieldTerminator = m_strFieldTerminator.Replace("\r", "\\r");
    }

    [Obsolete]
    private string BuildAlterCmd(string a_strTableName, string a_strColumnName, string a_strConstraintName, object a_oDefaultValue)
    {
      return string.Format("ALTER TABLE {0} ADD CONSTRAINT {1} DEFAULT '{2}' FOR {3}",
                           a_strTableName, a_strConstraintName, a_oDefaultValue, a_strColumnName);
    }

    [Obsolete]
    private string BuildAlterDropCmd(string a_strTableName, string a_strConstraintName)
    {
      return string.Format("ALTER TABLE {0} DROP CONSTRAINT {1}", a_strTableName, a_strConstraintName);
    }

    // ***************************** Implementation of IDisposable *****************************
    public void Dispose()
    {
      // Disposes the ClientParams passed to the constructor, so this object owns it.
      if (m_cp != null)
        m_cp.Dispose();
    }
  }
}
