namespace Com.Selreria.Casino.MessageSet
{
    //'미션에 참여하는 유저는 가지고 있는 패를 확인하고 성공여부를 판단할 수 있다. 
    public class MissionUser
    {        
        public long userId;         
        public bool isSuccess;      
        public int chairNumber; // 누가 미션을 성공했는지 위치
        public long userChip; // 미션 성공했을시 갱신된 유저 칩

        // 미션 비율 (요구되는 칩량만)
        public long missionChip;
    }
}
