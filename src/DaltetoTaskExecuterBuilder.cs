/*
 * Adds a DaltetoTaskExecuter component to the given GameObject when constructed and configures it
 * through chained calls; Build returns that same component.
 */
using UnityEngine;

public class DaltetoTaskExecuterBuilder  {
	private DaltetoTaskExecuter _daltetoTaskExecuter;

	public DaltetoTaskExecuterBuilder(GameObject go) {
		_daltetoTaskExecuter = go.AddComponent<DaltetoTaskExecuter>();
	}

	public DaltetoTaskExecuterBuilder SetShowLoadingProgressModal(bool isShow) {
		_daltetoTaskExecuter.showLoadingProgressModal = isShow;
		return this;
	}

	public DaltetoTaskExecuterBuilder BindOnExecutionCompleteListener(DaltetoTaskExecuter.OnExecutionComplete onExecutionComplete) {
		_daltetoTaskExecuter.AddOnExecutionCompleteListener(onExecutionComplete);
		return this;
	}

	public DaltetoTaskExecuter Build() {
		return _daltetoTaskExecuter;
	}
}
