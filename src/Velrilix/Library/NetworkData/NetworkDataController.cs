using UnityEngine;
using System.Collections.Generic;
using System;
using Velrilix.Core;
using Velrilix.Core.Web;
using Velrilix.Library.AssetBundles;

namespace Velrilix.Library.NetworkData
{
	[Obsolete]
	public class NetworkDataController : VelrilixController
	{
		/// <summary>
		/// Used to determine when all queried data has been obtain and processed.
		/// </summary>
		private int m_activeCriticalQueries = 0;
		private int m_activeQueries = 0;

		/// <summary>
		/// Stores a reference to the action used during query to inform user.
		/// </summary>
		private Action m_onCriticalQueriesComplete;
		private Action m_onAllQueriesComplete;

		/// <summary>
		/// Navigated using Int derived from any enum - up to user precision.
		/// </summary>
		protected Dictionary< int, NetworkDataObject > m_networkDataObjects = new Dictionary<int, NetworkDataObject>();

		public NetworkDataController()
		{
		}

		/// <summary>
		/// Registers a given network data object with a specified ID.
		/// </summary>
		public void RegisterNetworkObject( int objectEnumID, NetworkDataObject dataObject, bool bIsCritical, VelrilixRequestType requestType )
		{
			// A duplicate ID keeps the first object; the new one is not configured.
			if ( m_networkDataObjects.ContainsKey( objectEnumID ) )
			{
				Debug.LogWarning("Error duplicate NetworkDataObject ID: " + objectEnumID );
				return;
			}

			dataObject.Configure( bIsCritical, requestType );
			m_networkDataObjects.Add( objectEnumID, dataObject );
		}

		public override void Initialize()
		{
			foreach( int objectEnumID in m_networkDataObjects.Keys )
			{
				m_networkDataObjects[ objectEnumID ].Initialize();
			}

			base.Initialize();
		}

		public override bool LoadContent()
		{
			foreach( int objectEnumID in m_networkDataObjects.Keys )
			{
				if ( m_networkDataObjects[ objectEnumID ] != null )
				{
					Debug.Log("Loading: " + objectEnumID);
					m_networkDataObjects[ objectEnumID ].LoadContent();
				}
			}

			return base.LoadContent();
		}

		/// <summary>
		/// Calls QueryServer on all network data sources stored.  Calls onComplete when all sources have returned or triggered error.
		/// </summary>
		public virtual void QueryAllSources( Action onCriticalComplete, Action onAllComplete )
		{
			m_onAllQueriesComplete = onAllComplete;
			m_onCriticalQueriesComplete = onCriticalComplete;

			foreach( int objectEnumID in m_networkDataObjects.Keys )
			{
				// Each source's completion goes through OnQueryComplete, which drives both
				// callbacks. Counters are raised before QueryServer so a synchronous callback cannot
				// drop them below zero too early; only OnQueryComplete lowers them, so only these
				// queries are counted.
				m_activeQueries++;

				if ( m_networkDataObjects[ objectEnumID ].IsCritical() )
				{
					m_activeCriticalQueries++;
				}

				QueryDataSource( objectEnumID, OnQueryComplete );
			}
		}

		/// <summary>
		/// Calls query on specific data object stored - fires delegate when complete.
		/// </summary>
		public void QueryDataSource( int dataObjectID, Action<NetworkDataObject, bool> onComplete )
		{
			m_networkDataObjects[ dataObjectID ].QueryServer( onComplete );
		}

		/// <summary>
		/// Once all critical query data has been obtained, fires delegate back to calling class.
		/// At the same time, fires delegates inside objects to allow them to process the new data.
		/// </summary>
		private void OnQueryComplete( NetworkDataObject dataObject, bool success )
		{
			m_activeQueries--;

			if ( m_activeQueries < 0 )
			{
				// This warning always prints 0 because the count is reset before logging.
				m_activeQueries = 0;
				Debug.LogWarning("Invalid query count: " + m_activeQueries );
			}

			// The all-done callback runs before the critical count is lowered, so when the last
			// query is also critical, "all complete" fires before "critical complete".
			if ( ( 0 == m_activeQueries ) && ( m_onAllQueriesComplete != null ) )
			{
				OnAllQueriesComplete();
			}

			if ( dataObject.IsCritical() )
			{
				m_activeCriticalQueries--;

				if ( m_activeCriticalQueries < 0 )
				{
					m_activeCriticalQueries = 0;
					Debug.LogWarning("Invalid critical query count: " + m_activeCriticalQueries );
				}

				if ( ( 0 == m_activeCriticalQueries ) && ( m_onCriticalQueriesComplete != null ) )
				{
					try
					{
						m_onCriticalQueriesComplete();
					}
					catch ( Exception e )
					{
						Debug.LogException( e );
					}
				}
			}
		}

		/// <summary>
		/// Iterates network data objects, has them process their received data.  Fires query complete delegate back to caller.
		/// </summary>
		private void OnAllQueriesComplete()
		{
			foreach ( NetworkDataObject netDataObject in m_networkDataObjects.Values )
			{
				// Every registered object processes its data, including ones whose query failed.
				netDataObject.ProcessDataUpdate();
			}

			try
			{
				m_onAllQueriesComplete();
			}
			catch ( Exception e )
			{
				Debug.LogException( e );
			}
		}

		/// <summary>
		/// Accesses the active data store of a named network data object.
		/// IF TEMPTING, do not cast this and return - it loses the Active/Inverse connection.
		/// Use GetDataSource instead to keep that reference.
		/// </summary>
		public NetworkDataStore GetDataStore( int objectID )
		{
			// Unknown IDs log a warning and return null instead of throwing.
			NetworkDataObject netObject = GetDataSource( objectID );

			if ( netObject == null )
			{
				return null;
			}

			return netObject.GetActiveData();
		}

		public NetworkDataObject GetDataSource( int objectID )
		{
			if ( !m_networkDataObjects.ContainsKey( objectID ) )
			{
				Debug.LogWarning("Invalid network data type accessed: " + objectID );
				return null;
			}
			return m_networkDataObjects[ objectID ];
		}

		public override void Update(float deltaTime)
		{
			base.Update (deltaTime);
		}
	}
}
