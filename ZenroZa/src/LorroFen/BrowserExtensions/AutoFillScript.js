function AutoFillElement(mapping) {
    if (mapping.Mode === 'UnselectableLabel') {
        return AutoFillResultStates.NotFound;
    }
    var element = mapping.Selector ? document.querySelector(mapping.Selector) : null;
    if (!element) {
        return AutoFillResultStates.NotFound;
    }
    if (mapping.Mode === 'Click') {
        element.click();
        return AutoFillResultStates.Clickable;
    }
    if (mapping.Mode === 'Focus') {
        element.focus();
        return AutoFillResultStates.Found;
    }
    element.value = mapping.ReplacementValue;
    return AutoFillResultStates.Found;
}
