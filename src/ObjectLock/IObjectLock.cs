using System;
using System.Data;

using Vision.DataAccess;

namespace Vision.DataAccess.ObjectLock
{
    /// <summary>
    /// Интерфейс для блокировок объектов.
    /// </summary>
    public interface IObjectLockBase : IDisposable
    {
        /// <summary>
        /// Попытка захватить блокировку объекта.
        /// </summary>
        /// <param name="a_loItem">Блокировка объекта.</param>
        bool TryLock(LockObj a_loItem);

        /// <summary>
        /// Получить владельца блокировки.
        /// </summary>
        /// <param name="a_loItem">Блокировка объекта.</param>
        bool GetLockOwner(LockObj a_loItem);

        /// <summary>
        /// Проверка принадлежности блокировки объекта.
        /// </summary>
        /// <param name="a_loItem">Блокировка объекта.</param>
        /// <returns>true - блокировка принадлежит(т.е. кто-то уже используе объект); false - блокировка не принадлежит.</returns>
        bool IsLockFor(LockObj a_loItem);

        /// <summary>
        /// Проверка принадлежности или свободности блокировки объекта.
        /// </summary>
        /// <param name="a_loItem">Блокировка объекта.</param>
        /// <returns>true - блокировка принадлежит(т.е. кто-то уже используе объект) или блокировка свободна; false - блокировка не принадлежит и не свободна.</returns>
        bool IsLockForOrFree(LockObj a_loItem);

        /// <summary>
        /// Сбросить блокировку объекта.
        /// </summary>
        /// <param name="a_loItem">Блокировка объекта.</param>
        void RemoveLock(LockObj a_loItem);

        /// <summary>
        /// Сбросить все блокировки объектов пользователя.
        /// </summary>
        /// <param name="a_strUserID">Идентификатор пользователя.</param>
        /// <param name="a_gSessionID">Идентификатор сессии пользователя.</param>
        void RemoveAllLocks(string a_strUserID, Guid a_gSessionID);

        /// <summary>
        /// Получить все блокировки для пользователя.
        /// </summary>
        /// <param name="a_strUserID">Идентификатор пользователя.</param>
        /// <returns>Таблица блокировок для пользователя.</returns>
        DataTable GetUserLocks(string a_strUserID);

        /// <summary>
        /// Получить все блокировки для класса.
        /// </summary>
        /// <param name="a_gClassID">Идентификатор класса.</param>
        /// <returns>Таблица блокировок для класса.</returns>
        DataTable GetClassLocks(Guid a_gClassID);

        /// <summary>
        /// Получить все блокировки для класса для пользователя.
        /// </summary>
        /// <param name="a_gClassID">Идентификатор класса.</param>
        /// <param name="a_strUser">Идентификатор пользователя.</param>
        /// <returns>Таблица блокировок для класса для пользователя.</returns>
        DataTable GetClassUserLocks(Guid a_gClassID, string a_strUser);
    }

    /// <summary>
    /// Интерфейс для сохранения блокировок объектов.
    /// </summary>
    public interface IObjectLockHistory : IObjectLockBase
    {
        /// <summary>
        /// Проверка принадлежности блокировки объекта.
        /// </summary>
        /// <param name="a_loItem">Блокировка объекта.</param>
        /// <param name="a_strMessage">Сообщение.</param>
        /// <returns>true - блокировка принадлежит(т.е. кто-то уже используе объект); false - блокировка не принадлежит.</returns>
        bool IsLockFor(LockObj a_loItem, out string a_strMessage);

        /// <summary>
        /// Попытка захватить блокировку объекта.
        /// Сохраняет информацию об источнике и комментарии.
        /// </summary>
        /// <param name="a_loItem">Блокировка объекта.</param>
        /// <param name="a_strSource">Источник блокировки объекта.</param>
        /// <param name="a_strComment">Комментарий блокировки объекта.</param>
        bool TryLock(LockObj a_loItem, string a_strSource, string a_strComment);

        /// <summary>
        /// Сбросить блокировку объекта.
        /// Сохраняет информацию об источнике и комментарии.
        /// </summary>
        /// <param name="a_loItem">Блокировка объекта.</param>
        /// <param name="a_strSource">Источник блокировки объекта.</param>
        /// <param name="a_strComment">Комментарий блокировки объекта.</param>
        void RemoveLock(LockObj a_loItem, string a_strSource, string a_strComment);

        /// <summary>
        /// Сбросить все блокировки объектов пользователя.
        /// Сохраняет информацию об источнике и комментарии.
        /// </summary>
        /// <param name="a_strSource">Источник блокировки объекта.</param>
        /// <param name="a_strComment">Комментарий блокировки объекта.</param>
        void RemoveAllLock(string a_strSource, string a_strComment);

        /// <summary>
        /// Сбросить все блокировки объектов пользователя.
        /// Сохраняет информацию об источнике и комментарии.
        /// </summary>
        /// <param name="a_strUserID">Идентификатор пользователя.</param>
        /// <param name="a_gSessionID">Идентификатор сессии пользователя.</param>
        /// <param name="a_strSource">Источник блокировки объекта.</param>
        /// <param name="a_strComment">Комментарий блокировки объекта.</param>
        void RemoveAllLocks(string a_strUserID, Guid a_gSessionID, string a_strSource, string a_strComment);

        /// <summary>
        /// Получить историю блокировок класа.
        /// </summary>
        /// <param name="a_gClassID">Идентификатор класса.</param>
        /// <param name="a_strUserID">Идентификатор пользователя.</param>
        /// <returns>Возвращает таблицу историй для класса.</returns>
        DataTable GetLockHistory(Guid a_gClassID, string a_strUserID);
    }
}
