/// <summary>
/// Takes battle begin, round, end and play-result callbacks, and reports its room.
/// </summary>
public interface IRoundResolveReceiver {
    int InWhatRoom();
	void OnBattleBegin(GameBegin battleBegin);
	void OnRoundResolve(RoundResolve roundResolve);
	void OnBattleEnd(GameEnd battleEnd);
	void OnPlaySuccess();
	void OnPlayFailure();
}
