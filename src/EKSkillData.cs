using System.Collections.Generic;

/// <summary>A skill: its attributes, each an action with its status, power and target.</summary>
public class EKSkillData
{
	public List<Attribute> attributes = new List<Attribute>();

	public class Attribute
	{
		public string name;
		public int power;
		public int applyPower;
		public EKApplyType applyType;
		public EKTargetGroup targetGroup;
		public EKTargetType targetType;
		public float range;
		public float area;
		public EffectType effect;
		public EKActionType actionType;
		// Units a Summon action calls, in turn
		public List<int> summonId = new List<int>();

		public Attribute(string name, int rate, int power, int applyPower, EKApplyType applyType, EKTargetGroup targetGroup, EKTargetType targetType, float range, float area, EffectType effect, SoundManager.characterSoundName sound)
		{
			this.name = name;
			this.power = power;
			this.applyPower = applyPower;
			this.applyType = applyType;
			this.targetGroup = targetGroup;
			this.targetType = targetType;
			this.range = range;
			this.area = area;
			this.effect = effect;
		}

		/// <summary>
		/// The units a Summon calls: power of them, one more for each reinforcement, taken from
		/// summonId in turn.
		/// </summary>
		public List<int> GetSummonId(int reinforcement)
		{
			List<int> ids = new List<int>();
			for (int i = 0; summonId.Count > 0 && i < power + reinforcement; ++i)
				ids.Add(summonId[i % summonId.Count]);
			return ids;
		}
	}
}
