// Stands in for the game's server: the players' questions and feedback sent from the game.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameServer
	{
		private readonly List<JObject> m_questions = new List<JObject>();

		/// <summary>The questions received, oldest first: {question: {text, email, name, category}, user_id}.</summary>
		public List<JObject> Questions
		{
			get
			{
				lock (m_lock)
				{
					return new List<JObject>(m_questions);
				}
			}
		}

		private void AddFeedbackRoutes()
		{
			// Body {question: {text, email, name, category}, user_id}.
			On("POST", "questions", call =>
			{
				JObject question = call.Body["question"] as JObject;
				if (question == null || string.IsNullOrEmpty((string)question["text"]))
				{
					return Reply.Error(400, "a question needs a text");
				}
				m_questions.Add(new JObject { ["question"] = question, ["user_id"] = call.Body["user_id"] });
				return new Reply(new JObject { ["id"] = m_questions.Count });
			});
		}
	}
}
