/// <summary>A skill's attributes as a unit holds them: with the reinforcement and the computed value.</summary>
public class EKSkillDataWrapper
{
	public class AttributeWrapper
	{
		public EKSkillData.Attribute attribute;
		public int reinforcement;
		public float value;

		public AttributeWrapper(EKSkillData.Attribute attribute, int reinforcement, float value)
		{
			this.attribute = attribute;
			this.reinforcement = reinforcement;
			this.value = value;
		}

		public int power { get { return attribute.power; } }
		public int applyPower { get { return attribute.applyPower; } }
		public EKApplyType applyType { get { return attribute.applyType; } }
		public EKActionType actionType { get { return attribute.actionType; } }
	}
}
