namespace Assets.GameClient.Script.Data
{
	// 서버 tutorial.xls 의 Tutorial_step에 대응 (별도 테이블은 아니지만 값이 List 형태이므로...)
	public enum TutorialStepType
	{
		/// <summary>
		/// Values are implicit from 0, so inserting a member renumbers every later one.
		/// </summary>
		npc_talk,
		npc_disappear,
		balloon,
		balloon_object,
		balloon_drag,
		balloon_heroselect,
		balloon_targeting_window,
		wait_trigger,
		wait_packet,
		wait_reward_cutscene,
		goto_scene,
		show_popup,
		show_title,
		show_heropopup,
		restore_formation,
	}
}
