/*
 * Two lock stores implement the same object-locking interface: DBObjectLock sends every check and
 * change to stored procedures, while MemObjectLock keeps locks in a caller-supplied two-level
 * Hashtable guarded by a lock on its own type and records created and removed events in a
 * caller-supplied history list. A LockObj names the locked object by class plus either an int id
 * or a guid, and carries the holder's user and session. A LockHistory wraps a LockObj with an
 * event, a time, a source and a comment. In both stores TryLock returns false after taking the
 * lock and true when another holder blocks it. The in-memory TryLock also returns true when the
 * caller already holds the lock.
 */
using System;
using System.Collections;
using System.Data;

namespace Vision.DataAccess.ObjectLock
{
  /// <summary>
  /// class to view database explorer locks
  /// </summary>
  public class DBObjectLock : DataAccessCommon, IObjectLockBase
  {
    #region Constructor

    /// <summary>
    /// create instance
    /// </summary>
    /// <param name="a_oParams">object definig connection type and connection string</param>
    public DBObjectLock(ClientParams a_oParams)
      : base(a_oParams)
    {
      // Set here because every method below uses the formatter to build its parameter names.
      m_sfFormatter = DbFactory.GetFormatterInstance();
    }
    #endregion

    #region Protected Fields

    /// <summary>
    /// Turns plain names such as "UserId" into the provider's parameter names for every stored
    /// procedure input in this class.
    /// </summary>
    protected internal SqlFormatter m_sfFormatter = null;
    /// <summary>
    /// Stored procedure names passed to GetCommand.
    /// </summary>
    protected const string IS_ITEM_LOCKED = "IsItemLocked",
      GET_ITEM_LOCKING_USER = "GetItemLockingUser",
      LOCK_ITEM = "LockItem",
      UNLOCK_ITEM = "UnlockItem",
      IS_ITEM_LOCKED_BY_USER = "IsItemLockedByUser",
      UNLOCK_ALL_USER_ITEMS = "UnlockAllUserItems",
      UNLOCK_ITEMS_BEFORE = "UnlockItemsBefore",
      GET_USER_LOCKS = "GetUserLocks",
      GET_CLASS_LOCKS = "GetClassLocks",
      GET_CLASS_USER_LOCKS = "GetClassUserLocks";
    #endregion


    #region Public methods

    /// <summary>
    /// Returns true without writing anything when IsLockForOrFree reports the item held by someone
    /// else. Otherwise it runs the lock procedure with the item keys, user and session and returns
    /// false. When the caller already holds the lock, the procedure still runs. Unlike the
    /// in-memory store, the blocking owner is not copied into a_loItem; GetLockOwner does that.
    /// </summary>
    public bool TryLock(LockObj a_loItem)
    {
      if (!IsLockForOrFree(a_loItem))
      {
        return true;
      }

      IDbCommand idcCommand = this.GetCommand(DBObjectLock.LOCK_ITEM);
      MapLockObject(idcCommand, a_loItem);
      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("UserId"), a_loItem.UserId));
      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("SessionGuid"), a_loItem.SessionGuid));
      ExecuteCommand(idcCommand);
      return false;
    }

    /// <summary>
    /// Puts the holder reported by the database into a_loItem.UserId and returns true when it is
    /// non-empty; SessionGuid is only sent, never updated. With no object guid, no positive id and
    /// no class guid, it returns false without a query and leaves UserId unchanged. For example,
    /// ObjectId -1 with both guids empty gives false.
    /// </summary>
    public bool GetLockOwner(LockObj a_loItem)
    {
      if (a_loItem.ObjectGuid == Guid.Empty && 
          a_loItem.ObjectId <= 0 &&
          a_loItem.ClassGuid == Guid.Empty)
      {
        return false;
      }

      IDbCommand idcCommand = this.GetCommand(DBObjectLock.GET_ITEM_LOCKING_USER);
      MapLockObject(idcCommand, a_loItem);

      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("SessionGuid"), a_loItem.SessionGuid));
      // A database null comes back as "", so a free item gets UserId "" rather than null.
      a_loItem.UserId = this.ExecuteAndReturnUserId(idcCommand);
      return a_loItem.UserId != string.Empty;
    }

    /// <summary>
    /// Test whether the item is locked for specific object and user
    /// </summary>
    /// <param name="a_loItem">lock object instance</param>
    /// <returns>true whether the item is locked for specific object and user</returns>
    public bool IsLockFor(LockObj a_loItem)
    {

      // True only when the reported holder equals a_loItem.UserId by ordinal comparison. A free
      // item reports "", so it matches only a caller whose UserId is also empty.
      IDbCommand idcCommand = this.GetCommand(DBObjectLock.GET_ITEM_LOCKING_USER);
      MapLockObject(idcCommand, a_loItem);
      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("SessionGuid"), a_loItem.SessionGuid));
      return this.ExecuteAndReturnUserId(idcCommand).Equals(a_loItem.UserId);
    }
    /// <summary>
    /// Test whether the item is locked by any user (a free item has an empty or null user)
    /// </summary>
    /// <param name="a_loItem">lock object instance</param>
    /// <returns>true whether the item is locked by any user</returns>
    public bool IsLockFor_WithoutCheckUser(LockObj a_loItem)
    {

      IDbCommand idcCommand = this.GetCommand(DBObjectLock.GET_ITEM_LOCKING_USER);
      MapLockObject(idcCommand, a_loItem);
      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("SessionGuid"), a_loItem.SessionGuid));
      // An empty holder means the item is free, so any non-empty name counts as locked.
      return !this.ExecuteAndReturnUserId(idcCommand).Equals(string.Empty);
    }
    public bool IsLockForOrFree(LockObj a_loItem)
    {

      // Because of short-circuiting, a caller who holds the lock costs one query and anyone else
      // costs two. Example: holder u1 and caller u2 gives false from the first check and true from
      // the second, which is negated, so the result is false.
      return this.IsLockFor(a_loItem) || !this.IsLockFor_WithoutCheckUser(a_loItem);
    }

    /// <summary>
    /// remove object from table of locked objects
    /// </summary>
    /// <param name="a_loItem">lock object instance</param>
    public void RemoveLock(LockObj a_loItem)
    {
      // Sends the same keys as TryLock, plus the session; the user id is not sent.
      IDbCommand idcCommand = this.GetCommand(DBObjectLock.UNLOCK_ITEM);
      MapLockObject(idcCommand, a_loItem);
      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("SessionGuid"), a_loItem.SessionGuid));
      ExecuteCommand(idcCommand);
    }

    /// <summary>
    /// remove all locks for specified user
    /// </summary>
    /// <param name="a_strUserID">user id</param>
    /// <param name="a_gSessionID">session id</param>
    public void RemoveAllLocks(string a_strUserID, Guid a_gSessionID)
    {

      // No item keys are sent; the user and session select the locks the procedure removes.
      IDbCommand idcCommand = this.GetCommand(DBObjectLock.UNLOCK_ALL_USER_ITEMS);
      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("UserId"), a_strUserID));
      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("SessionGuid"), a_gSessionID));
      this.ExecuteCommand(idcCommand);
    }

    /// <summary>
    /// return table with user locks
    /// </summary>
    /// <param name="a_strUserID">user id</param>
    /// <returns>table with user locks</returns>
    public System.Data.DataTable GetUserLocks(string a_strUserID)
    {

      IDbCommand idcCommand = this.GetCommand(DBObjectLock.GET_USER_LOCKS);
      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("UserId"), a_strUserID));

      // The schema is fixed up front so the table has columns even when the reader returns no
      // rows. The DTL_ names must match the procedure's result columns, or the reader lookups
      // below fail.
      DataTable dtLocks = new DataTable();

      dtLocks.Columns.Add("DTL_ITEM_GUID", typeof(Guid));
      dtLocks.Columns.Add("DTL_ITEM_ID", typeof(int));
      dtLocks.Columns.Add("DTL_USR_ID", typeof(string));
      dtLocks.Columns.Add("DTL_TIME", typeof(DateTime));
      dtLocks.Columns.Add("DTL_SESSION_GUID", typeof(Guid));

      // Values are copied as they are, so database nulls become DBNull cells.
      IDataReader dr = this.ExecuteReader(idcCommand);
      while (dr.Read())
      {
        dtLocks.Rows.Add(new object[] { dr["DTL_ITEM_GUID"], dr["DTL_ITEM_ID"], dr["DTL_USR_ID"], dr["DTL_TIME"],
        dr["DTL_SESSION_GUID"]});
      }
      dr.Close();
      return dtLocks;
    }

    /// <summary>
    /// The class guid goes in the ItemGuid parameter, the same name MapLockObject uses for class or
    /// object guids.
    /// </summary>
    public System.Data.DataTable GetClassLocks(Guid a_gClassID)
    {
      IDbCommand idcCommand = this.GetCommand(DBObjectLock.GET_CLASS_LOCKS);

      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("ItemGuid"), a_gClassID));
      DataTable dtLocks = new DataTable();

      dtLocks.Columns.Add("DTL_ITEM_GUID", typeof(Guid));
      dtLocks.Columns.Add("DTL_ITEM_ID", typeof(int));
      dtLocks.Columns.Add("DTL_USR_ID", typeof(string));
      dtLocks.Columns.Add("DTL_TIME", typeof(DateTime));
      dtLocks.Columns.Add("DTL_SESSION_GUID", typeof(Guid));

      // The using block disposes the reader even when a read throws.
      using (IDataReader dr = this.ExecuteReader(idcCommand))
      {
        while (dr.Read())
        {
          dtLocks.Rows.Add(new object[] { dr["DTL_ITEM_GUID"], dr["DTL_ITEM_ID"], dr["DTL_USR_ID"], dr["DTL_TIME"],
          dr["DTL_SESSION_GUID"]});
        }
        dr.Close();
        return dtLocks;
      }

    }

    /// <summary>
    /// Filters by both class and user and returns the same DTL_ layout as GetUserLocks.
    /// </summary>
    public System.Data.DataTable GetClassUserLocks(Guid a_gClassID, string a_strUserID)
    {

      IDbCommand idcCommand = this.GetCommand(DBObjectLock.GET_CLASS_USER_LOCKS);

      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("ItemGuid"), a_gClassID));
      idcCommand.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("UserId"), a_strUserID));
      DataTable dtLocks = new DataTable();

      dtLocks.Columns.Add("DTL_ITEM_GUID", typeof(Guid));
      dtLocks.Columns.Add("DTL_ITEM_ID", typeof(int));
      dtLocks.Columns.Add("DTL_USR_ID", typeof(string));
      dtLocks.Columns.Add("DTL_TIME", typeof(DateTime));
      dtLocks.Columns.Add("DTL_SESSION_GUID", typeof(Guid));

      IDataReader dr = this.ExecuteReader(idcCommand);
      while (dr.Read())
      {
        dtLocks.Rows.Add(new object[] { dr["DTL_ITEM_GUID"], dr["DTL_ITEM_ID"], dr["DTL_USR_ID"], dr["DTL_TIME"],
        dr["DTL_SESSION_GUID"]});
      }
      dr.Close();
      return dtLocks;
    }

    #endregion

    /// <summary>
    /// Disposes the client parameters object when one is set.
    /// </summary>
    public new void Dispose()
    {
      if (m_oParams != null)
      {
        m_oParams.Dispose();
      }
    }

    #region Privates Methods

    /// <summary>
    /// Chooses key parameters by how the object is identified. An int object with a class sends
    /// ItemId = ObjectId and ItemGuid = ClassGuid. A guid object sends only ItemGuid = ObjectGuid,
    /// with no class. An int object without a class sends only ItemId. Example: ObjectId 7 with a
    /// class and an empty object guid takes the first branch.
    /// </summary>
    private void MapLockObject(IDbCommand a_dbcCmd, LockObj a_loItem)
    {
      if (a_loItem.ClassGuid != Guid.Empty &&
          a_loItem.IsObjectInt)
      {
        a_dbcCmd.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("ItemId"), a_loItem.ObjectId));
        a_dbcCmd.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("ItemGuid"), a_loItem.ClassGuid));
        return;
      }
      else
      {
        if (!a_loItem.IsObjectInt)
        {
          a_dbcCmd.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("ItemGuid"), a_loItem.ObjectGuid));
          return;
        }
        else
        {
          a_dbcCmd.Parameters.Add(DbFactory.GetDBParameter(this.m_sfFormatter.GetParameter("ItemId"), a_loItem.ObjectId));
        }
      }
    }

    private string ExecuteAndReturnUserId(IDbCommand a_idcCommand)
    {
      IDbDataParameter dParamUser = a_idcCommand.CreateParameter();
      dParamUser.ParameterName = "@UserId";
      dParamUser.DbType = DbType.String;
      dParamUser.Direction = ParameterDirection.Output;
      dParamUser.Size = 255;
      a_idcCommand.Parameters.Add(dParamUser);
      this.ExecuteCommand(a_idcCommand);

      // A free item may come back as a database null; it reads as an empty user, like no owner.
      return ((IDataParameter)a_idcCommand.Parameters["@UserId"]).Value as string ?? string.Empty;
    }

    /// <summary>
    /// Every command runs as a stored procedure on the connection described by the base class's
    /// client parameters.
    /// </summary>
    private IDbCommand GetCommand(string a_strStoreProcedureName)
    {
      return DbFactory.GetDBCommand(m_oParams, CommandType.StoredProcedure, a_strStoreProcedureName);
    }
    #endregion
  }

  /// <summary>
  /// In-memory store of locked items, grouped by class, with a history
  /// of created and removed locks.
  /// </summary>
  public class MemObjectLock : IObjectLockBase, IObjectLockHistory
  {
    #region Private fields
    /// <summary>
    /// The outer table maps a class guid to an inner Hashtable. The inner table maps a boxed int
    /// object id or an object guid to the LockObj instance that took the lock. It is supplied by
    /// the constructor caller, so instances sharing it see the same locks.
    /// </summary>
    private Hashtable m_hstLockTables;
    /// <summary>
    /// Lock events with the newest at index 0, also supplied by the caller.
    /// </summary>
    private ArrayList m_arlHistory;
    #endregion

    #region Constructor

    /// <summary>
    /// Both collections are kept by reference, without copying or null checks.
    /// </summary>
    public MemObjectLock(Hashtable a_hstLockTables, ArrayList a_arHistory)
    {
      m_hstLockTables = a_hstLockTables;
      m_arlHistory = a_arHistory;
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Returns the class's inner table and adds an empty one when it is missing, so even read-only
    /// checks register an unseen class. It changes m_hstLockTables, so every caller holds the type
    /// lock.
    /// </summary>
    private Hashtable GetClassHT(Guid a_gClassID)
    {
      Hashtable htResult;
      if (m_hstLockTables.Contains(a_gClassID))
      {
        htResult = (Hashtable)m_hstLockTables[a_gClassID];
      }
      else
      {
        htResult = new Hashtable();
        m_hstLockTables.Add(a_gClassID, htResult);
      }
      return htResult;
    }

    /// <summary>
    /// The object guid decides the key: Guid.Empty looks up the int id, and any other guid looks up
    /// the guid. Example: ObjectId 5 with Guid.Empty uses key 5, while ObjectId -1 with a guid uses
    /// the guid. Returns null when nothing is stored.
    /// </summary>
    private LockObj GetLockObj(Hashtable a_hstClassLock, int a_nObjectID, Guid a_gObjectID)
    {
      if (a_gObjectID == Guid.Empty)
      {
        if (a_hstClassLock.Contains(a_nObjectID))
        {
          return (LockObj)a_hstClassLock[a_nObjectID];
        }
      }
      else
      {
        if (a_hstClassLock.Contains(a_gObjectID))
        {
          return (LockObj)a_hstClassLock[a_gObjectID];
        }
      }
      return null;
    }

    /// <summary>
    /// The out values report what the temporary LockObj holds afterwards. That is the holder's user
    /// and session when true is returned, and the caller's own values otherwise.
    /// </summary>
    private bool TryLock(Guid a_gClassID, int a_nObjectID, Guid a_gObjectID,
                            string a_strUserID, Guid a_gUserSession, out string a_strByUser, out Guid a_gSessionID, string a_strSource, string a_strComment)
    {
      LockObj oLockItem = new LockObj(a_nObjectID, a_gObjectID, a_gClassID, a_strUserID,
                                      a_gUserSession);
      bool bRetVal = this.TryLock(oLockItem, a_strSource, a_strComment);
      a_strByUser = oLockItem.UserId;
      a_gSessionID = oLockItem.SessionGuid;
      return bRetVal;
    }
    #endregion

    #region Public methods
    public bool TryLock(Guid a_gClassID, int a_nObjectID,
                             string a_strUserID, Guid a_gUserSession, out string a_strByUser, out Guid a_gSessionID, string a_strSource, string a_strComment)
    {
      // Guid.Empty makes IsObjectInt true, so the int id becomes the table key.
      return TryLock(a_gClassID, a_nObjectID, Guid.Empty, a_strUserID, a_gUserSession, out a_strByUser, out a_gSessionID, a_strSource, a_strComment);
    }

    public bool TryLock(Guid a_gClassID, Guid a_gObjectID,
                             string a_strUserID, Guid a_gUserSession, out string a_strByUser, out Guid a_gSessionID, string a_strSource, string a_strComment)
    {
      // -1 fills the unused int id. The history match in IsLockFor compares it, so lookups for
      // guid objects must pass -1 too.
      return TryLock(a_gClassID, -1, a_gObjectID, a_strUserID, a_gUserSession, out a_strByUser, out a_gSessionID, a_strSource, a_strComment);
    }

    /// <summary>
    /// This method does no locking itself; every caller shown holds the type lock. It inserts at
    /// the front, then drops at most one entry from the end when that oldest entry is over 4 hours
    /// old. Example: with three entries and the oldest 5 hours old, an insert makes four, then the
    /// 5-hour entry goes, leaving three. Several stale entries therefore shrink by only one per
    /// insert.
    /// </summary>
    protected void InsertLockHistory(LockHistory.LOCK_HISTORY_EVENT a_eEvent, string a_strComment,
      string a_strSource, LockObj a_oLockObj)
    {
      LockHistory lhItem = new LockHistory(a_eEvent, a_strComment, a_strSource, a_oLockObj);
      m_arlHistory.Insert(0, lhItem);
      //remove the oldest item when it was created more than 4 hours ago
      if ((DateTime.Now - ((LockHistory)m_arlHistory[m_arlHistory.Count - 1]).Time).TotalHours > 4)
      {
        m_arlHistory.RemoveAt(m_arlHistory.Count - 1);
      }
    }

    private bool IsLockFor(int a_nObjectID, Guid a_gObjectID, Guid a_gClassID, string a_strUser, Guid a_gSessionID, out string a_strMessage)
    {
      // Each temporary LockObj gets a new ID and start time, but only its keys, user and session
      // take part in the comparison.
      LockObj loItem = new LockObj(a_nObjectID, a_gObjectID, a_gClassID, a_strUser, a_gSessionID);
      return this.IsLockFor(loItem, out a_strMessage);
    }
    private bool IsLockForOrFree(int a_nObjectID, Guid a_gObjectID, Guid a_gClassID, string a_strUser, Guid a_gSessionID)
    {
      LockObj loItem = new LockObj(a_nObjectID, a_gObjectID, a_gClassID, a_strUser, a_gSessionID);
      return this.IsLockForOrFree(loItem);
    }
    public bool GetLockOwner(int a_nObjectID, Guid a_gObjectID, Guid a_gClassID, out string a_strUser, out Guid a_gSessionID)
    {
      // When no lock exists, GetLockOwner clears the user and session, so the out values become ""
      // and Guid.Empty.
      LockObj loItem = new LockObj(a_nObjectID, a_gObjectID, a_gClassID, string.Empty, Guid.Empty);
      bool bRetVal = this.GetLockOwner(loItem);
      a_strUser = loItem.UserId;
      a_gSessionID = loItem.SessionGuid;
      return bRetVal;
    }

    public bool IsLockFor(Guid a_gClassID, Guid a_gObjectID, string a_strUser, Guid a_gSessionID, out string a_strMessage)
    {
      return IsLockFor(-1, a_gObjectID, a_gClassID, a_strUser, a_gSessionID, out a_strMessage);
    }
    public bool IsLockFor(Guid a_gClassID, int a_nObjectID, string a_strUser, Guid a_gSessionID, out string a_strMessage)
    {
      return IsLockFor(a_nObjectID, Guid.Empty, a_gClassID, a_strUser, a_gSessionID, out a_strMessage);
    }
    public bool IsLockForOrFree(Guid a_gClassID, Guid a_gObjectID, string a_strUser, Guid a_gSessionID)
    {
      return IsLockForOrFree(-1, a_gObjectID, a_gClassID, a_strUser, a_gSessionID);
    }
    public bool IsLockForOrFree(Guid a_gClassID, int a_nObjectID, string a_strUser, Guid a_gSessionID)
    {
      return IsLockForOrFree(a_nObjectID, Guid.Empty, a_gClassID, a_strUser, a_gSessionID);
    }

    /// <summary>
    /// Remove user lock from list of lock items
    /// </summary>
    /// <param name="a_gID">lock id</param>
    public void RemoveLock(Guid a_gID, string a_strSource, string a_strComment)
    {
      // Locks on the type object, which is shared by every MemObjectLock instance. It searches all
      // class tables for the LockObj with this ID. It returns right after removing, so no
      // enumerator moves on over the changed table. The removed key follows IsObjectInt, the same
      // rule TryLock used when adding. An unknown ID changes nothing and logs nothing.
      lock (typeof(MemObjectLock))
      {
        foreach (Hashtable htLockTable in m_hstLockTables.Values)
        {
          foreach (LockObj oLockItem in htLockTable.Values)
          {
            if (oLockItem.ID == a_gID)
            {
              if (oLockItem.IsObjectInt)
              {
                htLockTable.Remove(oLockItem.ObjectId);
              }
              else
              {
                htLockTable.Remove(oLockItem.ObjectGuid);
              }
              //add log item to history
              this.InsertLockHistory(LockHistory.LOCK_HISTORY_EVENT.REMOVED, a_strComment, a_strSource, oLockItem);
              return;
            }
          }
        }
      }
    }

    /// <summary>
    /// return rows with lock in menory
    /// </summary>
    /// <param name="a_gClassID">tested class</param>
    /// <param name="a_strUser">user</param>
    /// <returns>rows with lock in menory</returns>
    /// <seealso cref="DBObjectLock.GetUserLocks"/> 
    /// <seealso cref="DBObjectLock.GetClassUserLocks"/> 
    public DataTable GetClassUserLocks(Guid a_gClassID, string a_strUser)
    {
      // An empty class means all classes, and an empty user means all users; the user match is
      // exact. A non-empty class with no table gets an empty one added by GetClassHT.
      lock (typeof(MemObjectLock))
      {
        DataTable dtLocks = new DataTable();

        // The column order mirrors LockObj.Row: ID, int id, guid id, class, user, start, session.
        // These names differ from DBObjectLock's DTL_ columns.
        dtLocks.Columns.Add("OL_ID", typeof(Guid));
        dtLocks.Columns.Add("OL_OBJ_ID_INT", typeof(int));
        dtLocks.Columns.Add("OL_OBJ_ID_GUID", typeof(Guid));
        dtLocks.Columns.Add("OL_OBJ_CLASS", typeof(Guid));
        dtLocks.Columns.Add("OL_USER", typeof(string));
        dtLocks.Columns.Add("OL_START", typeof(DateTime));
        dtLocks.Columns.Add("OL_USER_SESSION", typeof(Guid));

        // With OL_ID as the primary key, a second row with the same lock ID would throw a
        // ConstraintException.
        dtLocks.PrimaryKey = new DataColumn[] { dtLocks.Columns["OL_ID"] };

        //categorized from specified class
        if (a_gClassID != Guid.Empty)
        {
          Hashtable htClassLocks = this.GetClassHT(a_gClassID);
          if (a_strUser.Equals(string.Empty))
          {
            foreach (LockObj oLoItem in htClassLocks.Values)
            {
              dtLocks.Rows.Add(oLoItem.Row);
            }
          }
          else
          {
            foreach (LockObj oLoItem in htClassLocks.Values)
            {
              if (oLoItem.UserId.Equals(a_strUser))
              {
                dtLocks.Rows.Add(oLoItem.Row);
              }
            }
          }
        }
        else//uncategorized
        {
          if (a_strUser.Equals(string.Empty))
          {
            foreach (Hashtable htClassLocks in m_hstLockTables.Values)
            {
              foreach (LockObj oLoItem in htClassLocks.Values)
              {
                dtLocks.Rows.Add(oLoItem.Row);
              }
            }
          }
          else
          {
            foreach (Hashtable htClassLocks in m_hstLockTables.Values)
            {
              foreach (LockObj oLoItem in htClassLocks.Values)
              {
                if (oLoItem.UserId.Equals(a_strUser))
                {
                  dtLocks.Rows.Add(oLoItem.Row);
                }
              }
            }
          }
        }
        return dtLocks;
      }
    }

    /// <summary>
    /// return record about making and removing lock
    /// </summary>
    /// <param name="a_gClassID">tested class</param>
    /// <param name="a_strUserID">user</param>
    /// <returns>rows with lock history</returns>
    public DataTable GetLockHistory(Guid a_gClassID, string a_strUserID)
    {

      // Empty class or user filters match everything. The ID column numbers only the matching
      // rows, in list order, newest first. Example: with three entries where the filter skips the
      // middle one, the rows get IDs 0 and 1.
      DataTable dtLocks = new DataTable();
      dtLocks.Columns.Add("ID", typeof(int));
      dtLocks.Columns.Add("Time", typeof(DateTime));
      dtLocks.Columns.Add("Event", typeof(string));
      dtLocks.Columns.Add("Source", typeof(string));
      dtLocks.Columns.Add("UserID", typeof(string));
      dtLocks.Columns.Add("SessionID", typeof(Guid));
      dtLocks.Columns.Add("Class", typeof(Guid));
      dtLocks.Columns.Add("ObjIdInt", typeof(int));
      dtLocks.Columns.Add("ObjIdGuid", typeof(Guid));

      int nItemID = 0;
      // Only the walk over the shared history list is synchronised; the table itself is private to
      // this call.
      lock (typeof(MemObjectLock))
      {
        foreach (LockHistory lhItem in m_arlHistory)
        {
          if (a_gClassID == Guid.Empty || a_gClassID == lhItem.LockObject.ClassGuid)
          {
            if (a_strUserID == string.Empty || a_strUserID.Equals(lhItem.LockObject.UserId))
            {
              dtLocks.Rows.Add(lhItem.Row(nItemID++));
            }
          }
        }
      }
      // Marks the added rows as Unchanged, so the caller sees no pending additions.
      dtLocks.AcceptChanges();
      return dtLocks;
    }

    /// <summary>
    /// remove all locks for specified user
    /// </summary>
    /// <param name="a_strUserID">user id</param>
    /// <param name="a_gSessionID">session id</param>
    public void RemoveAllLocks(string a_strUserID, Guid a_gSessionID, string a_strSource,
      string a_strComment)
    {
      // An empty user clears every class table, ignores the session and logs nothing. Otherwise it
      // removes that user's locks for one session, or for every session when a_gSessionID is
      // Guid.Empty, and logs one REMOVED entry per lock. Emptied class tables stay in
      // m_hstLockTables.
      lock (typeof(MemObjectLock))
      {
        foreach (Hashtable htLockTable in m_hstLockTables.Values)
        {
          //remove all locks
          if (a_strUserID.Equals(string.Empty))
          {
            htLockTable.Clear();
          }
          else//remove user locks
          {
            // Keys are collected first and removed after the loop, because removing from a
            // Hashtable while enumerating its Values makes the enumerator throw.
            ArrayList arRemoveKeys = new ArrayList();
            foreach (LockObj oLockItem in htLockTable.Values)
            {
              if (oLockItem.UserId.Equals(a_strUserID))
              {
                if (a_gSessionID == Guid.Empty || a_gSessionID == oLockItem.SessionGuid)
                {
                  if (oLockItem.IsObjectInt)
                  {
                    arRemoveKeys.Add(oLockItem.ObjectId);
                  }
                  else
                  {
                    arRemoveKeys.Add(oLockItem.ObjectGuid);
                  }
                  //add log item to history
                  this.InsertLockHistory(LockHistory.LOCK_HISTORY_EVENT.REMOVED, a_strComment, a_strSource, oLockItem);
                }
              }
            }
            //remove locks from Hashtable
            foreach (object oKey in arRemoveKeys)
            {
              htLockTable.Remove(oKey);
            }
          }
        }
      }
    }

    /// <summary>
    /// remove all locks from system
    /// </summary>
    public void RemoveAllLock(string a_strSource, string a_strComment)
    {
      // Takes the clear path of RemoveAllLocks, so no history is written and the source and
      // comment go unused.
      this.RemoveAllLocks(string.Empty, Guid.Empty, a_strSource, a_strComment);
    }

    /// <summary>
    /// Matches on a_loItem.ID, which every LockObj gets fresh. Only the instance that
    /// TryLock(LockObj) stored matches; a new LockObj built for the same object removes nothing.
    /// </summary>
    public void RemoveLock(LockObj a_loItem, string a_strSource, string a_strComment)
    {
      this.RemoveLock(a_loItem.ID, a_strSource, a_strComment);
    }

    /// <summary>
    /// Logs a CREATED entry only when the lock was newly taken; a blocked attempt leaves no
    /// history. The type lock is taken again for the insert after TryLock has released it.
    /// </summary>
    public bool TryLock(LockObj a_loItem, string a_strSource, string a_strComment)
    {
      if (this.TryLock(a_loItem) == false)
      {
        lock (typeof(MemObjectLock))
        {
          //create new event in history
          this.InsertLockHistory(LockHistory.LOCK_HISTORY_EVENT.CREATED, a_strComment, a_strSource, a_loItem);
          return false;
        }
      }
      else
      {
        return true;
      }

    }

    /// <summary>
    /// When the caller does not hold the lock, this explains the latest removal if it was the
    /// caller's own. It scans newest first, stops at the first REMOVED entry for any object, and
    /// writes the message only if that entry matches class, both ids, user and session. Example: if
    /// another object's lock was removed after the caller's, that later entry is found first, does
    /// not match, and the message stays empty.
    /// </summary>
    public bool IsLockFor(LockObj a_loItem, out string a_strMessage)
    {
      bool bLockFor = this.IsLockFor(a_loItem);

      a_strMessage = string.Empty;
      if (!bLockFor)
      {
        //look for remove comment in the latest removal
        lock (typeof(MemObjectLock))
        foreach (LockHistory lhItem in m_arlHistory)
        {
          if (lhItem.EventType == LockHistory.LOCK_HISTORY_EVENT.REMOVED)
          {

            if (lhItem.LockObject.ClassGuid == a_loItem.ClassGuid &&
                lhItem.LockObject.ObjectGuid == a_loItem.ObjectGuid &&
                lhItem.LockObject.ObjectId == a_loItem.ObjectId &&
                lhItem.LockObject.UserId == a_loItem.UserId &&
                lhItem.LockObject.SessionGuid == a_loItem.SessionGuid)
            {
              // Fills the resource format with the removal time, source and comment. At most one
              // match occurs before the break, so the += appends to an empty string.
              a_strMessage += String.Format(Vision.DataAccess.Properties.Resources.BlokadeUsunieto0Powod12, lhItem.Time.ToString(), lhItem.Source, lhItem.Comment);
            }
            break;
          }
        }
      }

      return bLockFor;
    }

    public DataTable GetClassLocks(Guid a_gClassID)
    {
      // An empty user means no user filter, so this returns every lock in the class.
      return this.GetClassUserLocks(a_gClassID, string.Empty);
    }

    public DataTable GetUserLocks(string a_strUserID)
    {
      // Guid.Empty searches every class table.
      return this.GetClassUserLocks(Guid.Empty, a_strUserID);
    }

    /// <summary>
    /// Returns true whenever the key is already locked, even by the same user and session, and
    /// copies the holder's user and session into a_loItem. Otherwise it stores a_loItem itself, not
    /// a copy, and returns false, so later changes to that instance change the stored lock. Lookup
    /// and Add run under one lock, so the Add cannot hit a duplicate key.
    /// </summary>
    public bool TryLock(LockObj a_loItem)
    {
      lock (typeof(MemObjectLock))
      {
        Hashtable htClassLocks = this.GetClassHT(a_loItem.ClassGuid);
        LockObj lockitem = GetLockObj(htClassLocks, a_loItem.ObjectId, a_loItem.ObjectGuid);

        if (lockitem != null)
        {
          a_loItem.UserId = lockitem.UserId;
          a_loItem.SessionGuid = lockitem.SessionGuid;
          return true;
        }

        if (a_loItem.ObjectGuid == Guid.Empty)
        {
          htClassLocks.Add(a_loItem.ObjectId, a_loItem);
        }
        else
        {
          htClassLocks.Add(a_loItem.ObjectGuid, a_loItem);
        }
        return false;

      }
    }

    /// <summary>
    /// Overwrites a_loItem's user and session either way: with the holder's values, or with "" and
    /// Guid.Empty when the item is free.
    /// </summary>
    public bool GetLockOwner(LockObj a_loItem)
    {
      lock (typeof(MemObjectLock))
      {
        Hashtable htClassLocks = this.GetClassHT(a_loItem.ClassGuid);
        LockObj lockitem = GetLockObj(htClassLocks, a_loItem.ObjectId, a_loItem.ObjectGuid);

        if (lockitem != null)
        {
          a_loItem.UserId = lockitem.UserId;
          a_loItem.SessionGuid = lockitem.SessionGuid;
          return true;
        }
        a_loItem.UserId = string.Empty;
        a_loItem.SessionGuid = Guid.Empty;
        return false;

      }
    }

    /// <summary>
    /// True only when a lock exists and both the user (ordinal ==) and the session match.
    /// </summary>
    public bool IsLockFor(LockObj a_loItem)
    {
      lock (typeof(MemObjectLock))
      {
        Hashtable htClassLocks = this.GetClassHT(a_loItem.ClassGuid);
        LockObj oLockObj = GetLockObj(htClassLocks, a_loItem.ObjectId, a_loItem.ObjectGuid);

        if (oLockObj != null && oLockObj.UserId == a_loItem.UserId && oLockObj.SessionGuid == a_loItem.SessionGuid)
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// True when the item is free or held by the same user and session. Example: a stored holder u1
    /// in session S checked by u1 in session T gives false, because the session differs.
    /// </summary>
    public bool IsLockForOrFree(LockObj a_loItem)
    {
      lock (typeof(MemObjectLock))
      {
        Hashtable htClassLocks = this.GetClassHT(a_loItem.ClassGuid);
        LockObj oLockObj = GetLockObj(htClassLocks, a_loItem.ObjectId, a_loItem.ObjectGuid);

        if (oLockObj == null || ((oLockObj.UserId == a_loItem.UserId) && (oLockObj.SessionGuid == a_loItem.SessionGuid)))
        {
          return true;
        }
        return false;
      }
    }

    public void RemoveLock(LockObj a_loItem)
    {
      Exceptions.ThrowIfNull(a_loItem, "a_loItem");
      // The REMOVED history entry gets an empty source and comment.
      this.RemoveLock(a_loItem.ID, string.Empty, string.Empty);
    }

    public void RemoveAllLocks(string a_strUserID, Guid a_gSessionID)
    {
      // An empty a_strUserID here clears all locks with no history.
      this.RemoveAllLocks(a_strUserID, a_gSessionID, string.Empty, string.Empty);
    }
    #endregion

    /// <summary>
    /// Nothing to release: the lock tables and history belong to whoever passed them to the
    /// constructor.
    /// </summary>
    public void Dispose()
    {

    }
  }

  /// <summary>
  /// Key and owner of one lock, stored directly as the value in MemObjectLock's class tables.
  /// </summary>
  public class LockObj
  {
    #region Private fields
    /// <summary>
    /// Read-only and generated per instance; RemoveLock finds stored locks by it.
    /// </summary>
    private Guid m_gID;
    private Guid m_gSession;
    private string m_strUser;
    private Guid m_gClassID;
    private int m_nObjectID;
    private Guid m_gObjectID;
    private DateTime m_tdStart;
    #endregion

    #region Public properties
    public Guid ID
    {
      get
      {
        return m_gID;
      }
    }
    public Guid SessionGuid
    {
      get
      {
        return m_gSession;
      }
      set
      {
        m_gSession = value;
      }
    }
    public string UserId
    {
      get
      {
        return m_strUser;
      }
      set
      {
        m_strUser = value;
      }
    }
    public Guid ClassGuid
    {
      get
      {
        return m_gClassID;
      }
      set
      {
        m_gClassID = value;
      }
    }
    public int ObjectId
    {
      get
      {
        return m_nObjectID;
      }
      set
      {
        m_nObjectID = value;
      }
    }
    public Guid ObjectGuid
    {
      get
      {
        return m_gObjectID;
      }
      set
      {
        m_gObjectID = value;
      }
    }
    public DateTime StartTime
    {
      get
      {
        return m_tdStart;
      }
      set
      {
        m_tdStart = value;
      }
    }
    public bool IsObjectInt
    {
      get
      {
        // Same test that GetLockObj and TryLock use to choose between the int key and the guid
        // key.
        return m_gObjectID == Guid.Empty;
      }
    }
    public object[] Row
    {
      get
      {
        // The order must match the OL_ columns built in GetClassUserLocks.
        return new object[] { m_gID, m_nObjectID, m_gObjectID, m_gClassID, m_strUser, m_tdStart, m_gSession };
      }
    }

    #endregion

    #region Constructors
    public LockObj(int a_nObjectID, Guid a_gObjectID, Guid a_gObjectClass, string a_strUserID,
      Guid a_gSession)
    {
      // Every instance gets its own ID, so two LockObj objects for the same item are different
      // locks as far as RemoveLock is concerned.
      m_gID = Guid.NewGuid();
      m_gSession = a_gSession;
      m_strUser = a_strUserID;
      m_gClassID = a_gObjectClass;
      m_nObjectID = a_nObjectID;
      m_gObjectID = a_gObjectID;
      // Local time, stored as OL_START in lock tables.
      m_tdStart = DateTime.Now;
    }
    #endregion
  }

  /// <summary>
  /// One created or removed event. It keeps a reference to the LockObj, so later changes to that
  /// object show in the history rows.
  /// </summary>
  public class LockHistory
  {
    #region public fields
    /// <summary>
    /// Row turns each value into a resource text.
    /// </summary>
    public enum LOCK_HISTORY_EVENT { CREATED, REMOVED };
    #endregion

    #region private fields
    private DateTime m_tdTime;
    private LOCK_HISTORY_EVENT m_eEvent;
    private string m_strComment;
    private string m_strSource;
    private LockObj m_oLockObj;
    #endregion

    #region public properties
    public DateTime Time
    {
      get
      {
        return m_tdTime;
      }
    }
    public LOCK_HISTORY_EVENT EventType
    {
      get
      {
        return m_eEvent;
      }
    }
    public string Comment
    {
      get
      {
        return m_strComment;
      }
    }
    public string Source
    {
      get
      {
        return m_strSource;
      }
    }
    public LockObj LockObject
    {
      get
      {
        return m_oLockObj;
      }
    }
    #endregion

    #region constructor
    public LockHistory(LOCK_HISTORY_EVENT a_eEvent, string a_strComment, string a_strSource,
      LockObj a_oLockObj)
    {
      // This local time is what InsertLockHistory compares against its 4-hour limit.
      m_tdTime = DateTime.Now;
      m_eEvent = a_eEvent;
      m_strComment = a_strComment;
      m_strSource = a_strSource;
      m_oLockObj = a_oLockObj;
    }
    #endregion

    /// <summary>
    /// n is the sequence number that GetLockHistory assigns to each matching row.
    /// </summary>
    public object[] Row(int n)
    {

      string strEvent = string.Empty;
      // An event value outside the two cases leaves the event text empty.
      switch (m_eEvent)
      {
        case LOCK_HISTORY_EVENT.CREATED:
          strEvent = Vision.DataAccess.Properties.Resources.Utw;
          break;
        case LOCK_HISTORY_EVENT.REMOVED:
          strEvent = Vision.DataAccess.Properties.Resources.Us;
          break;
      }
      // The order must match the columns built in GetLockHistory.
      return new object[] { n, m_tdTime, strEvent, this.m_strSource, this.m_oLockObj.UserId, this.m_oLockObj.SessionGuid, this.m_oLockObj.ClassGuid, this.m_oLockObj.ObjectId, this.m_oLockObj.ObjectGuid };
    }
  }
}
