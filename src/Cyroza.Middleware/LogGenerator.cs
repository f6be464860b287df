/*
 * Builds audit LOGGER rows for staff actions and saves them through the default broker.
 * generateLOGGER stamps a new id, the acting user and the current time, and each public method
 * adds text describing the change.
 */
using System;
using Cyroza.Database;

namespace Cyroza.Middleware
{
	public abstract class LogGenerator
	{
		private static LOGGER generateLOGGER( Staffman currUser ) {
			LOGGER logger = new LOGGER( Guid.NewGuid().ToString() );
			logger.USER_REF = currUser.generalInfo.STAFFMAN;
			logger.DATE_TIME = Utility.serializeDateTime( DateTime.Now );
			return logger;
		}

		public static void logCurrentWeekChanged( Staffman currUser, int newWeek ) {
			LOGGER logger = generateLOGGER( currUser );
			logger.LOG_TEXT = "User \"" + currUser.generalInfo.N_USERNAME + "\" set current week to " + newWeek;
			// The statement is only stored as text in the log row; this method does not run it.
			logger.SQL_STMT = "update GLOBALS set CURR_WEEK=" + newWeek + " where GLOBALS_ID like '" + Utility.magicGUID + "'";

			Utility.DefaultBroker.Persist( logger );
		}
	}
}
