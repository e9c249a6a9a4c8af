function ReadJsonData(jsonData) {
    var data = JSON.parse(jsonData);
    var mappings = [];
    for (var i = 0; i < data.AutoFillMapping.length; i++) {
        mappings.push(JSON.parse(data.AutoFillMapping[i]));
    }
    return mappings;
}
