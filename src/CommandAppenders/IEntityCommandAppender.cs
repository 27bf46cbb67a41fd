/*
 * Declares three handlers with the event-handler shape (sender, EntityEventArgs): one each for
 * entity insert, update and delete.
 */
using System.Dynamic;

using Vision.DataAccess.Utils;

namespace Vision.DataAccess.CommandAppenders
{
	public interface IEntityCommandAppender
	{
		void InsertCommandAppender(object a_oSender, EntityEventArgs a_argsEntity);
		void UpdateCommandAppender(object a_oSender, EntityEventArgs a_argsEntity);
		void DeleteCommandAppender(object a_oSender, EntityEventArgs a_argsEntity);
	}
}
