/*
 * Base component and dispatcher for server messages. Its Awake attaches a scene-specific set of
 * GameService subclasses to the same GameObject: one set for the Room scene, a P-prefixed set for
 * Pontoon, and none for any other scene. ProcessRun then hands each JSON string to every
 * GameService component on that object and its children, and each subclass overrides Process to
 * accept only its own status codes. Instance gives a shared component, found or created on first
 * use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;





namespace Com.Selreria.Casino.Service
{
	public class GameService : MonoBehaviour
	{

        /// <summary>
        /// Cached by Instance. Unity's == null check also treats a destroyed object as null, so
        /// after one is destroyed the getter searches again.
        /// </summary>
        private static GameService instance = null;
        public static GameService Instance
        {
            get
            {
                if (instance == null)
                {
                    // Searches the loaded objects first; this can return a subclass component such
                    // as one of the services, since they derive from GameService.
                    instance = FindObjectOfType(typeof(GameService)) as GameService;
                }

                if (instance == null)
                {
                    // Adding the component to a new object runs its Awake, which attaches the
                    // service set for the current scene.
                    GameObject go = new GameObject("GameService");
                    instance = go.AddComponent(typeof(GameService)) as GameService;
                }
                return instance;
            }
        }


        void Awake()
		{
			if(SceneManager.GetActiveScene().name == "Room")
			{
				gameObject.AddComponent<JoinService>();
		        gameObject.AddComponent<SitService>();
		        gameObject.AddComponent<StandService>();
		        
		        gameObject.AddComponent<BetStartService>();
		        gameObject.AddComponent<BetService>();
		        gameObject.AddComponent<DealerService>();
		        gameObject.AddComponent<DealerCardChoiceService>();
		        gameObject.AddComponent<ShuffleService>();
		        gameObject.AddComponent<DumpService>();
		        gameObject.AddComponent<PickDeckService>();
		        gameObject.AddComponent<PickDumpService>();
		        gameObject.AddComponent<MeldService>();
		        gameObject.AddComponent<LayoffService>();
		        gameObject.AddComponent<DrawService>();
		        gameObject.AddComponent<DrawResultService>();
		        gameObject.AddComponent<GameResultService>();
		        gameObject.AddComponent<AutoCardService>();
		        gameObject.AddComponent<OutService>();
		        gameObject.AddComponent<ChattingService>();
		        gameObject.AddComponent<NotificationService>();
		        gameObject.AddComponent<EmoticonService>();
		        gameObject.AddComponent<PotResultService>();
		gameObject.AddComponent<GameStaticService>();
		gameObject.AddComponent<GameNotificationService>();
		gameObject.AddComponent<CardMissionService>();
		gameObject.AddComponent<PickupService>();
		gameObject.AddComponent<GameReconnectService>();
		gameObject.AddComponent<TableItemService>();
			}
			else if (SceneManager.GetActiveScene().name == "Pontoon")
			{
				gameObject.AddComponent<PJoinService>();
				gameObject.AddComponent<PSitService>();
				gameObject.AddComponent<PBetStartService>();
				gameObject.AddComponent<PBetService>();
				gameObject.AddComponent<PDealService>();
				gameObject.AddComponent<PShuffleService>();
				gameObject.AddComponent<PFirstResultService>();
				gameObject.AddComponent<PHitService>();
				gameObject.AddComponent<PSplitService>();
				gameObject.AddComponent<PDealerCardService>();
				gameObject.AddComponent<POutService>();
				gameObject.AddComponent<PStandService>();
				gameObject.AddComponent<PChattingService>();
				gameObject.AddComponent<PEmoticonService>();
				
				gameObject.AddComponent<PInsuranceService>();
			}
			
		}

		public void ProcessRun(string json)
		{
			// GetComponentsInChildren includes this object's own components, so the dispatcher is
			// called too, and its empty base Process does nothing.
			GameService[] service=GetComponentsInChildren<GameService>();
			foreach (GameService item in service)
			{
				item.Process(json);
			}
		}
		
		public virtual void Process(string json){}
	}
}
