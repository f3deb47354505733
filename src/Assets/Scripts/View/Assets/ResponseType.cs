// The server's "respond" codes that the Game requests switch on; RespondChecker handles GameJSON.BaseJson.RESPOND_*
// before them. 7 is the server's refusal of a request, 13 the session-exists answer Game._Connect also handles,
// 18 the Tencent error that floor/enter also answers.
public enum ResponseType
{
    SUCCESS = 1,
    INVALID_PARAMETER = 7,
    MULTIPLE_LOGIN = 13,
    Tencent_Error = 18
}
