/*
 * Implements Process with an empty body, so any JSON it receives is ignored.
 */
using UnityEngine;

using Newtonsoft.Json;

using Com.Selreria.Casino.MessageSet;

namespace Com.Selreria.Casino.Service
{
	public class PlyaerGameStatusService : GameService {
		public PlyaerGameStatusService()
		{
			
		}
		
		public override void Process (string json)
		{
		}
	}
}
