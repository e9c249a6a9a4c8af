function ProcessJsonData(jsonData) {
    var mappings = ReadJsonData(jsonData);
    var result = { AllFieldsFound: true, AutoFillMappings: mappings };
    for (var i = 0; i < mappings.length; i++) {
        mappings[i].Result = AutoFillElement(mappings[i]);
        if (mappings[i].Mode !== 'UnselectableLabel' && mappings[i].Result === AutoFillResultStates.NotFound) {
            result.AllFieldsFound = false;
        }
    }
    return ReportAutoFillResult(result);
}
