var AutoFillResultStates = { NotFound: 0, Found: 1, Clickable: 2 };

function ReportAutoFillResult(result) {
    var json = JSON.stringify(result);
    if (typeof Android !== 'undefined') {
        Android.AutoFillResultReceived(json);
    }
    return json;
}
