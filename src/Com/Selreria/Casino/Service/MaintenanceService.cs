/*
 * Parses incoming JSON as RES_Meld and returns early when the inherited validation rejects its
 * serverStatus against a table that maps SUCCESS to MM and FAILED to MMD.
 */
using UnityEngine;
using System.Collections;

using Com.Selreria.Casino.MessageSet;

using Newtonsoft.Json;		
	
	
namespace Com.Selreria.Casino.Service
{
	public class MaintenanceService : ApiService
	{
		
		
		private Hashtable ht;
	
		public MaintenanceService()
		{
			ht = new Hashtable();
			ht.Add ("SUCCESS","MM");
			ht.Add ("FAILED","MMD");
		}
		
		public override void Process (string json)
		{
			RES_Meld message = JsonConvert.DeserializeObject<RES_Meld>(json);
			
			if(!validation(ht, message.serverStatus))
			{
				return ;
			}
			
			
		}
	}
}
