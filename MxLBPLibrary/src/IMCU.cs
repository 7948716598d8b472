namespace MxLBPLibrary
{
    /// <summary>
    /// Getters return a byte array whose elements are described method by method. Setters and
    /// SendAppWDTKick return an int status, where 0 means success wherever codes are listed.
    /// </summary>
    public interface IMCU
    {
        /*
        ** 리턴값:  바이트 정보(0~1)
        **          0 : 중계 OFF
        **          1 : 중계 ON
        */
        byte[] GetRelayMode();

        /*
        ** 리턴값:  바이트 정보(0)
        **          0 : 성공
        **          7 : 실패
        */
        int SetRelayMode(int relayMode);

        /*
        ** 리턴값:  바이트 정보(0)
        **          0 : Auto
        **          1 : Manual
        */
        byte[] GetWDTResetMode();

        int SetWDTResetMode(int WDTResetMode);

        // 리턴값:  바이트 정보(0) - 배열의 인덱스
        byte[] GetWDTRelayMode();

        /* 예    제: SetWDTRelayMode(5)
        ** 리턴값:  int 정보(1) - 배열의 인덱스
        */
        int SetWDTRelayMode(int WDTRelayMode);

        /*
        ** 진행순서: GetAppWDTMode
        ** 리턴값:  바이트 정보
        **          [0] : 사용여부  값 0: 미사용 / 1 : 사용
        **          [1] : Timeout  설정 값은 1~59까지 설정가능하며 단위는 분입니다.
        **                             [0] 결과 값이 0이라면 이 값은 0으로 고정입니다.
        */
        byte[] GetAppWDTMode();

        /// <summary>
        /// GetAppWDTMode reports this timeout in minutes, from 1 to 59. It reads 0 whenever the
        /// application watchdog is set as unused.
        /// </summary>
        int SetAppWDTMode(int appWDTMode, int timeout);

        // 리턴값:  바이트 정보(0) - 배열의 인덱스
        byte[] GetAppWDTResetMode();

        /* 예    제: SetAppWDTResetMode(5)
        ** 리턴값:  int 정보(1) - 배열의 인덱스
        */
        int SetAppWDTResetMode(int appWDTResetMode);

        // 리턴값:  바이트 정보(0) - 배열의 인덱스
        byte[] GetAppWDTRelayMode();

        /* 예    제: SetAppWDTRelayMode(5)
        ** 리턴값:  int 정보(1) - 배열의 인덱스
        */
        int SetAppWDTRelayMode(int appWDTRelayMode);

        /*
        ** 리턴값:  바이트 정보(0~2)
        **          [0] : Major 버전
        **          [1] : Minor 버전
        **          [2] : Build 버전
        */
        byte[] GetMCUFirmwareVersion();

        /*
        ** 리턴값:  바이트 정보(0)
        **          0 : 성공
        **          2 : 명령어 에러
        **          3 : 타임아웃
        **          7 : 다른 이유로 인한 실패
        */
        int SendAppWDTKick();

        /*
        ** 리턴값:  바이트 정보(0)
        **          0 : OFF
        **          1 : ON
        */
        byte[] GetPowerOffRelayMode();

        /* 예    제: SetPowerOffRelayMode(1)
        ** 리턴값:  int 정보(0)
        */
        int SetPowerOffRelayMode(int powerOffRelayMode);
    }
}
