using System.Collections.Generic;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Controller for objects that will be added or modified in the template editor
    /// </summary>
    public class TrainingManagerEditorGoalsManager : ITrainingManagerEditorItemsManager<TrainingManager.TMGoal, string>
    {
        /// <summary>
        /// Current template opened in the editor
        /// </summary>
        private ExerciseTemplate _exerciseTemplate;

        public void Init(ExerciseTemplate et)
        {
            _exerciseTemplate = et;
        }

        public void SetItem(TrainingManager.TMGoal item)
        {
        }

        /// <summary>
        /// Adds a goal to the template
        /// </summary>
        /// <param name="alias"></param>
        /// <param name="count"></param>
        public TrainingManager.TMGoal AddOrModify(string alias, int count)
        {            
            // A new goal is always appended, with no check for an existing alias; repeated aliases
            // are caught later by Validate with code 11.
            TrainingManager.TMGoal goal = new TrainingManager.TMGoal();
            goal.Alias = alias;
            goal.Repetitions = count;
            _exerciseTemplate.TrainingManagerExercise.AddGoal(goal);
            return goal;
        }

        /// <summary>
        /// Sets a goal of the template
        /// </summary>
        /// <param name="item"></param>
        public string AddOrModify(TrainingManager.TMGoal item)
        {
            SetItem(item);
            return item.Alias;
        }

        public void AddOrModify(List<TrainingManager.TMGoal> goals)
        {
            _exerciseTemplate.TrainingManagerExercise.AddGoals(goals);            
        }

        public TrainingManager.TMGoal GetItem(string alias)
        {
            return _exerciseTemplate.TrainingManagerExercise.GetGoal(alias);
        }

        public void DeleteItem(string alias)
        {
            _exerciseTemplate.TrainingManagerExercise.RemoveGoal(alias);
        }
            
        /// <summary>
        /// Returns 0 when valid or 11 at the first goal whose alias is not unique; a null goal list
        /// counts as valid.
        /// </summary>
        public int Validate()
        {

            if (ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.Goals))
            {
                foreach (TrainingManager.TMGoal tmGoal in _exerciseTemplate.TrainingManagerExercise.Goals)
                {
                    if (!Unique(tmGoal.Alias))
                    {
                        return 11; //alias is repeated
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Unique property of a alias
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Unique(string name)
        {
            int nameCounter = 0;
            // Unlike Validate, this loop has no null check on the goal list.
            foreach (TrainingManager.TMGoal tmGoal in _exerciseTemplate.TrainingManagerExercise.Goals)
            {
                if (tmGoal.Alias.Equals(name))
                {
                    nameCounter += 1;
                }
            }

            if (nameCounter != 1)
            {
                return false;
            }
            return true;
        }
    }
}
